/*
 * Maps a single LogMeasurement to a string name.
 */
namespace DortaVan.Ecu.Logger.FileLogger
{
    public interface IMeasurementNameProvider
    {
        string GetName(LogMeasurement measurement);
    }
}
