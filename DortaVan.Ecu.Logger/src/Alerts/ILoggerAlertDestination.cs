/*
 * Declares a sink that takes an AlertOccured value and returns nothing.
 */
namespace DortaVan.Ecu.Logger.Alerts
{
    public interface ILoggerAlertDestination
    {
        void Notify(AlertOccured alert);
    }
}
