/*
 * Payload sent to the alert destination when a rule fires. It holds the module, the triggering
 * measurement and the rule. Name and A2lMeasurementName are read from the measurement, and
 * AlertName from the rule.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.Ecu.Logger.Alerts;

public class AlertOccured : ILoggerDefinitionName
{
    public ModuleId ModuleId { get; }
    public LogMeasurement Measurement { get; }
    public LoggerAlertDefinition Definition { get; }
    public string Name => Measurement.Name;
    public string A2lMeasurementName => Measurement.A2lMeasurementName;
    public string AlertName => Definition.AlertName;

    public AlertOccured(ModuleId moduleId, LogMeasurement measurement, LoggerAlertDefinition definition)
    {
        ModuleId = moduleId;
        Measurement = measurement;
        Definition = definition;
    }
}
