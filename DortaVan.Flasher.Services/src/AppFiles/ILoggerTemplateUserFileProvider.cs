/*
 * Contract for a user logger template file that can be located, set from a path, removed or
 * checked.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.AppFiles {
    public interface ILoggerTemplateUserFileProvider : ITemplateFileProvider {
        Task<string> GetFilePath();

        Task TrySetAsync(string filePath);

        Task<bool> TryRemoveAsync();

        Task<bool> ExistsAsync();
    }
}
