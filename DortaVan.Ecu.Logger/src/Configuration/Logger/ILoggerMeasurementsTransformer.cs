/*
 * Takes a VIN and a LogMeasurements value and asynchronously returns a LogMeasurements.
 */
namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    using System.Threading.Tasks;

    public interface ILoggerMeasurementsTransformer
    {
        Task<LogMeasurements> TransformAsync(string vin, LogMeasurements logMeasurement);
    }
}
