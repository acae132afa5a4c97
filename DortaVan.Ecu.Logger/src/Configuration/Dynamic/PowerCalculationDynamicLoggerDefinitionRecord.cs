/*
 * Computes power in bhp from the ENGINE and TORQUE_INTERNAL measurements in the same batch, using
 * a divisor chosen by the torque unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Ecu.Logger.Configuration.Dynamic;

public class PowerCalculationDynamicLoggerDefinitionRecord : DynamicLoggerDefinitionRecord
{
    public override int Order => 100;
    public override string Code => "POWER_INTERNAL";

    public override string A2lMeasurementName => "Epm_nEng";
    public override string Name => "Power: Internal";
    public override string Group => "Power";
    public override string Unit => "bhp";
    public override int Precision => 2;

    public override double? Min => 0;
    public override double? Max => 300;

    public override string[] DependentOn => ["ENGINE", "TORQUE_INTERNAL"];
    
    protected override double? TryProduceValue(IEnumerable<LogMeasurement> measurements)
    {
        var engine = measurements.FirstOrDefault(x => x.Code == "ENGINE");
        var torque = measurements.FirstOrDefault(x => x.Code == "TORQUE_INTERNAL");

        // A null Code marks an input that is absent from this batch, so no power value is
        // produced.
        if (engine.Code == null || torque.Code == null)
        {
            return null;
        }

        // The unit match ignores case, and a null or any other unit throws. Example: torque 300
        // ft-lb with ENGINE 5252 gives 300*5252/5252 = 300 bhp; torque 400 Nm with ENGINE 7120
        // gives 400 bhp.
        var multiplier = torque.Unit?.ToLower() switch
        {
            "ft-lb" => 5252d,
            "nm" => 7120d,
            _ => throw new InvalidOperationException("Not supported unit for torque " + torque.Unit)
        };

        return torque.Value * engine.Value / multiplier;
    }
}
