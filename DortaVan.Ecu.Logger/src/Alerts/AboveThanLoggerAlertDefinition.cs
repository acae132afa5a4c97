/*
 * Alert rule that fires when a measurement value is strictly greater than the configured
 * threshold, so a value equal to the threshold does not fire.
 */
using DortaVan.Ecu.Client.Connection.Contract;


namespace DortaVan.Ecu.Logger.Alerts;

public class AboveThanLoggerAlertDefinition : LoggerAlertDefinition
{
    public double Value { get; }
    
    public AboveThanLoggerAlertDefinition(ModuleId moduleId, string definitionCode, double value, string alertName) 
        : base(moduleId, definitionCode, alertName)
    {
        Value = value;
    }

    protected override bool Match(double value) => value > Value;
}
