/*
 * Base for measurements computed from other measurements in the same batch. TryProduceMeasurement
 * asks the subclass for a value and, when one is produced, wraps it with the record's metadata.
 * CanHandle reports whether every required input code appears among the supported definitions.
 */
using System.Collections.Generic;
using System.Linq;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger.Configuration.Dynamic;

public abstract class DynamicLoggerDefinitionRecord
{
    public abstract int Order { get; }
    public abstract string Code { get; }
    public abstract string Group { get; }
    public abstract string Name { get; }
    public abstract string A2lMeasurementName { get; }
    public abstract string Unit { get; }
    public abstract int Precision { get; }
    public abstract double? Min { get; }
    public abstract double? Max { get; }
    public abstract string[] DependentOn { get; }

    public bool TryProduceMeasurement(IEnumerable<LogMeasurement> measurements, out LogMeasurement result)
    {
        result = default;

        var producedValue = TryProduceValue(measurements);
        // A null value means the inputs were missing, so no measurement is emitted and result
        // stays default.
        if (producedValue == null)
        {
            return false;
        }

        result = new LogMeasurement(Code, Name, A2lMeasurementName, Group, Unit, producedValue.Value, Precision, Order);
        return true;
    }

    /// <summary>
    /// An empty DependentOn always passes. Codes are compared with ordinal string equality.
    /// </summary>
    public bool CanHandle(IEnumerable<LoggerDefinitionRecord> supportedDefs) => DependentOn.All(x => supportedDefs.Any(s => s.Code == x));

    protected abstract double? TryProduceValue(IEnumerable<LogMeasurement> measurements);
}
