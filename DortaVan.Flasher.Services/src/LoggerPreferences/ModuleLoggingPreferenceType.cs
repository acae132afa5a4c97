/*
 * Selects which modules to log: master and slave, master only, or slave only.
 */
namespace DortaVan.Flasher.Services.LoggerPreferences
{
    public enum ModuleLoggingPreferenceType
    {
        Both,
        MasterOnly,
        SlaveOnly,
    }
}
