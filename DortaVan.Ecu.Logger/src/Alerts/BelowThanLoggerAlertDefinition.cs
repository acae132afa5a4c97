/*
 * Alert rule that fires when a measurement value is strictly less than the threshold; with a
 * threshold of 10, a value of exactly 10 does not fire.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger.Alerts;

public class BelowThanLoggerAlertDefinition : LoggerAlertDefinition
{
    public double Value { get; }

    public BelowThanLoggerAlertDefinition(ModuleId moduleId, string definitionCode, double value, string alertName)
        : base(moduleId, definitionCode, alertName)
    {
        Value = value;
    }

    protected override bool Match(double value) => value < Value;
}
