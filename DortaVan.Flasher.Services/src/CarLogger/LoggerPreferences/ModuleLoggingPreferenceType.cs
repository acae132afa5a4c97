/*
 * Which modules to log from: both, master only or slave only.
 */
namespace DortaVan.Flasher.Services.CarLogger.LoggerPreferences {
    public enum ModuleLoggingPreferenceType {
        Both,
        MasterOnly,
        SlaveOnly,
    }
}
