/*
 * Pairs a synchronous CanRead check with an asynchronous fetch of a TemplateFileStream.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates.Files
{
    using System.Threading.Tasks;

    public interface ITemplateFileProvider
    {
        bool CanRead();

        Task<TemplateFileStream> GetAsync();
    }
}
