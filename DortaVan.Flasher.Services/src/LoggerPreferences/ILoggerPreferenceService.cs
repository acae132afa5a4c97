/*
 * Reads and applies the logger preference configuration, both asynchronously.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.LoggerPreferences
{
    public interface ILoggerPreferenceService
    {
        Task<LoggerPreferenceConfiguration> GetConfiguration();
        Task ApplyConfiguration(LoggerPreferenceConfiguration configuration);
    }
}
