/*
 * Controls live car data logging and logging to file, and raises events when logging or auto start
 * changes. Display units are kept per quantity as paired name and index properties, which
 * SaveLoggerUnits writes to the cache and GetLoggerUnitsFromCache reads back. Custom options
 * choose which values are logged for a given VIN and module, and ValueDefinitions can be tagged
 * with a module name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Gauges;
using static DiagProtocolInterface.DiagProtocolBase;

namespace DortaVan.Flasher.Services.CarLogger
{
    public interface ILoggerService
    {
        /// <summary>
        /// Both events pass the new bool value to their handlers.
        /// </summary>
        event EventHandler<bool> IsLoggingChanged;
        event EventHandler<bool> IsAutoStartEnabledChanged;
        bool IsLogging { get; }

        /// <summary>
        /// Settable list, so callers replace the set of modules instead of only reading it.
        /// </summary>
        List<ModuleIds> ModuleIds { get; set; }

        bool IsAutoStartEnabled { get; set; }
        string AirPressureUnitName { get; set; }
        int AirPressureUnitIndex { get; set; }
        string FuelPressureUnitName { get; set; }
        int FuelPressureUnitIndex { get; set; }
        string TorqueUnitName { get; set; }
        int TorqueUnitIndex { get; set; }
        string TemperatureUnitName { get; set; }
        int TemperatureUnitIndex { get; set; }
        string AirFlowUnitName { get; set; }
        int AirFlowUnitIndex { get; set; }
        string AirFuelUnitName { get; set; }
        int AirFuelUnitIndex { get; set; }
        string SpeedUnitName { get; set; }
        int SpeedUnitIndex { get; set; }
        string VolumeUnitName { get; set; }
        int VolumeUnitIndex { get; set; }
        string TimeStampUnitName { get; set; }
        int TimeStampUnitIndex { get; set; }
        string PowerUnitName { get; set; }
        int PowerUnitIndex { get; set; }
        string PowerCalculationName { get; set; }
        int PowerCalculationIndex { get; set; }

        /// <summary>
        /// Saves the current Logger Unit Settings in the App's Cache
        /// </summary>
        /// <returns></returns>
        Task SaveLoggerUnits();
        /// <summary>
        /// Gets the Unit Settings from the cache, or when none is set, sets the default units
        /// </summary>
        /// <returns></returns>
        Task GetLoggerUnitsFromCache();

        IReadOnlyList<ValueDefinition> GetAvailableCustomOptions(string vin);
        IEnumerable<string> GetCurrentCustomOptions(string vin, ModuleIds moduleId, bool maySetDefaults);
        void SetCurrentCustomOptions(IEnumerable<string> customOptions);
        ValueDefinition UpdateValueDefinitionWithModuleName(ValueDefinition val, ModuleIds moduleId);
        Task StartAsync();
        Task StartLogToFileAsync();
        Task StopAsync();
        Task StopLogToFileAsync();
    }
}
