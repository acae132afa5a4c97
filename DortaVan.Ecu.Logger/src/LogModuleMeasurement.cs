/*
 * Pairs a measurement with the module it was read from, and orders such pairs by measurement
 * Order, then Name, then ModuleId.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using System.Collections.Generic;

namespace DortaVan.Ecu.Logger
{
    public struct LogModuleMeasurement
    {
        public LogMeasurement LogMeasurement { get; }
        public ModuleId ModuleId { get; }

        public LogModuleMeasurement(LogMeasurement logMeasurement, ModuleId moduleId)
        {
            LogMeasurement = logMeasurement;
            ModuleId = moduleId;
        }

        public class LogModuleMeasurementComparer : IComparer<LogModuleMeasurement>
        {
            public static readonly LogModuleMeasurementComparer Instance = new LogModuleMeasurementComparer();

            public int Compare(LogModuleMeasurement x, LogModuleMeasurement y)
            {
                var compareResult = x.LogMeasurement.Order.CompareTo(y.LogMeasurement.Order);
                if (compareResult == 0)
                {
                    var nameResult = x.LogMeasurement.Name.CompareTo(y.LogMeasurement.Name);
                    if (nameResult == 0)
                    {
                        // The module tie-breaker stops the same measurement read from the master
                        // and from a slave module from comparing equal, so a sorted collection
                        // keeps both entries.
                        return x.ModuleId.CompareTo(y.ModuleId);
                    }

                    return nameResult;
                }

                return compareResult;
            }
        }
    }
}
