/*
 * Checks a template file provider asynchronously; the returned Task carries no value.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates.Files
{
    using System.Threading.Tasks;

    public interface ITemplateFileValidator
    {
        Task EnsureValidAsync(ITemplateFileProvider templateFileProvider);
    }
}
