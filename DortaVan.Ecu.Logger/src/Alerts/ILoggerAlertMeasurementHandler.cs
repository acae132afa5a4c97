/*
 * Extends the measurement handler contract with disposal and a readable IsAlerting flag.
 */
namespace DortaVan.Ecu.Logger.Alerts
{
    using System;

    public interface ILoggerAlertMeasurementHandler : ILoggerMeasurementHandler, IDisposable
    {
        bool IsAlerting { get; }
    }
}
