using System.Threading.Tasks;

namespace DortaVan.CustomCode.Configuration.Templates.Files
{
    public interface ITemplateFileValidator
    {
        /// <summary>
        /// Throws CustomCodeException if the provided template file is not valid.
        /// </summary>
        Task EnsureValidAsync(ITemplateFileProvider templateFileProvider);
    }
}
