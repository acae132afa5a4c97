using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.CarLogger.Gauges;

namespace DortaVan.Flasher.Services.CarLogger
{
    /// <summary>
    /// The live logger of the connected car: one logging session at a time, feeding the gauges, the
    /// alerts and, on request or by auto log, a CSV log file.
    /// </summary>
    public interface ILoggerService
    {
        event EventHandler<bool> LoggingToFileChanged;
        event EventHandler ConnectionLost;
        event EventHandler VinMismatchDetected;
        event EventHandler<IReadOnlyList<GaugeLogDefinition>> GaugeDefinitionsUpdated;
        event EventHandler<IEnumerable<GaugeLogMeasurement>> GaugeMeasured;

        bool IsLoggerStarted { get; }
        bool IsLoggingToFile { get; }
        bool IsAutoLogToFileEnabled { get; }

        /// <summary>
        /// The gauges of the running session; empty until the session has read its definitions.
        /// </summary>
        IReadOnlyList<GaugeLogDefinition> GaugeDefinitions { get; }

        Task StartAsync();
        Task StopAsync();
        Task StartLoggingToFileAsync();
        Task StopLoggingToFileAsync();
        void ToggleAutoLogToFile();
    }
}
