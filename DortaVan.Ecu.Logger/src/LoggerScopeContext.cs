/*
 * Carries the connection, car info, modules and handlers that a logger scope works with, and
 * exposes the collections only through read-only interfaces.
 */
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using System.Collections.Generic;

namespace DortaVan.Ecu.Logger
{
    public class LoggerScopeContext
    {
        public LoggerCarInfo CarInfo { get; }
        public IReadOnlyDictionary<ModuleId, LoggerCarModuleInfo> Modules { get; }
        public IReadOnlyList<ILoggerMeasurementHandler> MeasurementsHandlers { get; }
        public IEcuConnection EcuConnection { get; }

        /// <summary>
        /// References are stored as given without copying, so the read-only views still reflect
        /// changes the caller makes to the underlying list or dictionary.
        /// </summary>
        public LoggerScopeContext(
            IEcuConnection ecuConnection,
            LoggerCarInfo carInfo,
            IReadOnlyList<ILoggerMeasurementHandler> measurementsHandlers,
            IReadOnlyDictionary<ModuleId, LoggerCarModuleInfo> _modules)
        {
            EcuConnection = ecuConnection;
            CarInfo = carInfo;
            MeasurementsHandlers = measurementsHandlers;
            Modules = _modules;
        }
    }
}
