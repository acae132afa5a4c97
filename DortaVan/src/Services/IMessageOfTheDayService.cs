using System.Threading.Tasks;

namespace DortaVan.Services
{
    public interface IMessageOfTheDayService
    {
        /// <summary>
        /// Shows the text of the resource key once, and again whenever the text changes.
        /// </summary>
        Task ShowIfRequired(string resourceKey);
    }
}
