/*
 * Resolves the name for a measurement by returning its Name property unchanged.
 */
namespace DortaVan.Ecu.Logger.FileLogger
{
    public class MeasurementNameProvider : IMeasurementNameProvider
    {
        public string GetName(LogMeasurement measurement)
        {
            return measurement.Name;
        }
    }
}
