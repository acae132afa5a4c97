/*
 * Channels through which a logger alert can be delivered.
 */
namespace DortaVan.Flasher.Services.CarLogger.LoggerPreferences {
    public enum LoggerAlertDestinationType {
        Vibration,
        Sound,
        Popup,
        Toast,
    }
}
