/*
 * Adds start and stop methods, an IsLoggingChanged event carrying a bool, and a settable
 * IsAutoLogEnabled flag to the measurement handler contract.
 */
namespace DortaVan.Ecu.Logger.FileLogger
{
    using System;
    using System.Threading.Tasks;

    public interface ILoggerFileMeasurementHandler : ILoggerMeasurementHandler
    {
        event EventHandler<bool> IsLoggingChanged;

        bool IsAutoLogEnabled { get; set; }

        bool IsLogging { get; }

        Task StartAsync();

        Task StopAsync();
    }
}
