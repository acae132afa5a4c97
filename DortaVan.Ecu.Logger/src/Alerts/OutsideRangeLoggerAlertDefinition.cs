/*
 * Alert rule that fires when a value falls strictly outside Min to Max; with Min 10 and Max 20,
 * the values 9.9 and 20.1 fire but 10 and 20 do not.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger.Alerts;

public class OutsideRangeLoggerAlertDefinition : LoggerAlertDefinition
{
    public double Min { get; }
    public double Max { get; }

    public OutsideRangeLoggerAlertDefinition(ModuleId moduleId, string definitionCode, double min, double max, string alertName)
        : base(moduleId, definitionCode, alertName)
    {
        Min = min;
        Max = max;
    }
    protected override bool Match(double value) => value < Min || value > Max;
}
