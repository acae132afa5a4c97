/*
 * Holds a car's logger preferences and the rules that decide which ECU modules are logged. Each
 * instance method passes the stored ModuleLoggingPreference to the static overload of the same
 * name, so callers holding only the enum get the same answer. A MasterOnly preference turns slave
 * logging off. Otherwise the slave is logged when the car has dual ECUs, or, in the dev variant,
 * when dev mode logs the master as the slave.
 */
using System.Collections.Generic;
using System.Linq;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.CarLogger.LoggerPreferences
{
    public class CarLoggerPreferenceConfiguration
    {
        public string VIN { get; set; }
        public ModuleLoggingPreferenceType ModuleLoggingPreference { get; set; }
        public bool PresentA2lMeasurementName { get; set; }
        public bool StartLoggerInstantlyOnPageNavigation { get; set; }
        public bool DualEcusAvailable { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance has no null here, though the setter can still
        /// assign null.
        /// </summary>
        public List<LoggerAlertDestinationType> AlertDestinationTypes { get; set; } = new List<LoggerAlertDestinationType>();

        public bool CanSelectModuleLoggingPreferences(Car connectedCar, IDevModeService devModeService)
        {
            return connectedCar.DualEcus || devModeService.ShouldLogMasterAsSlave();
        }

        public bool ShouldLogMasterModule()
        {
            return ShouldLogMasterModule(ModuleLoggingPreference);
        }

        public bool ShouldDevLogSlaveModule(IDevModeAccessor devModeAccessor)
        {
            return ShouldDevLogSlaveModule(ModuleLoggingPreference, devModeAccessor);
        }

        public bool ShouldLogSlaveModule(Car car)
        {
            return ShouldLogSlaveModule(ModuleLoggingPreference, car);
        }

        public static bool ShouldLogMasterModule(ModuleLoggingPreferenceType preference)
        {
            // True only for Both and MasterOnly; any other preference value skips the master.
            return preference.In(ModuleLoggingPreferenceType.Both, ModuleLoggingPreferenceType.MasterOnly);
        }

        public static bool GetDefaultStartLoggerInstantlyOnPageNavigation(Car car)
        {
            // Uses an exact, case-sensitive comparison: "AURIX" gives false, while "aurix" or a
            // null architecture gives true.
            return car.EcuArchitecture != "AURIX";
        }

        public static bool ShouldLogSlaveModule(ModuleLoggingPreferenceType preference, Car car)
        {
            if (preference == ModuleLoggingPreferenceType.MasterOnly)
            {
                return false;
            }

            // Example: preference Both on a car whose DualEcus is false returns false, so Both
            // alone does not force slave logging.
            return car.DualEcus;
        }

        public static bool ShouldDevLogSlaveModule(ModuleLoggingPreferenceType preference, IDevModeAccessor devModeAccessor)
        {
            if (preference == ModuleLoggingPreferenceType.MasterOnly)
            {
                return false;
            }

            return devModeAccessor.ShouldLogMasterAsSlave();
        }

        public CarLoggerPreferenceConfiguration Clone()
        {
            return new CarLoggerPreferenceConfiguration()
            {
                VIN = VIN,
                PresentA2lMeasurementName = PresentA2lMeasurementName,
                ModuleLoggingPreference = ModuleLoggingPreference,
                StartLoggerInstantlyOnPageNavigation = StartLoggerInstantlyOnPageNavigation,
                DualEcusAvailable = DualEcusAvailable,
                AlertDestinationTypes = AlertDestinationTypes?.ToList() ?? new List<LoggerAlertDestinationType>()
            };
        }
    }
}
