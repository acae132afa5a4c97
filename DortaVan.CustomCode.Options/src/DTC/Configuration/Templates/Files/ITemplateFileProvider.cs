using System.IO;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files
{
    public interface ITemplateFileProvider
    {
        /// <summary>
        /// Check this before calling GetAsync.
        /// </summary>
        bool CanRead();

        Task<Stream> GetAsync();
    }
}
