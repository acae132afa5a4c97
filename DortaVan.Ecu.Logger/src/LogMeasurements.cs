/*
 * Holds a SortedSet of measurements by reference, so later changes to that set show through this
 * struct.
 */
using System.Collections.Generic;

namespace DortaVan.Ecu.Logger
{
    public struct LogMeasurements
    {
        public SortedSet<LogMeasurement> Measurements { get; }

        public LogMeasurements(SortedSet<LogMeasurement> measurements)
        {
            Measurements = measurements;
        }
    }
}
