/*
 * Receives each batch of log measurements together with the module it came from.
 */
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger;

public interface ILoggerMeasurementHandler
{
    Task HandleAsync(ModuleId moduleId, LogMeasurements measurements);
}
