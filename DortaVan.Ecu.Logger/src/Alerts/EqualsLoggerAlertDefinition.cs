/*
 * Alert rule that fires only when a value equals the threshold exactly under double equality, so
 * 2.0000001 does not match a threshold of 2.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger.Alerts;

public class EqualsLoggerAlertDefinition : LoggerAlertDefinition
{
    public double Value { get; }

    public EqualsLoggerAlertDefinition(ModuleId moduleId, string definitionCode, double value, string alertName) 
        : base(moduleId, definitionCode, alertName)
    {
        Value = value;
    }

    protected override bool Match(double value) => value == Value;
}
