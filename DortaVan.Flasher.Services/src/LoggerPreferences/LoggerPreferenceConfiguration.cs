/*
 * Holds the module logging preference that LoggerPreferenceService persists per user.
 */
namespace DortaVan.Flasher.Services.LoggerPreferences
{
    public class LoggerPreferenceConfiguration
    {
        public ModuleLoggingPreferenceType ModuleLoggingPreference { get; set; }
    }
}
