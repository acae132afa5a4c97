using System.IO;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Configuration.Templates.Files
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
