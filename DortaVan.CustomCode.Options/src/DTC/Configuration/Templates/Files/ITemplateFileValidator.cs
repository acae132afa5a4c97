using System.Threading.Tasks;

namespace DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files
{
    public interface ITemplateFileValidator
    {
        /// <summary>
        /// Throws CustomCodeException if the provided DTC list is not valid.
        /// </summary>
        Task EnsureValidAsync(ITemplateFileProvider templateFileProvider);
    }
}
