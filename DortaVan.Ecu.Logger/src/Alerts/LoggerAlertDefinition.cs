/*
 * Base for all alert rules. ShouldTrigger rejects any measurement from another module or with
 * another code, and otherwise hands the value to the subclass's Match for the threshold test.
 */
using System;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger.Alerts;

public abstract class LoggerAlertDefinition
{
    /// <summary>
    /// New for each instance. The handler keys its fired-alert suppression by this Id, so
    /// definitions rebuilt on reload start out unsuppressed.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();
    public string AlertName { get; }
    public ModuleId ModuleId { get; }
    public string DefinitionCode { get; }

    public LoggerAlertDefinition(ModuleId moduleId, string definitionCode, string alertName)
    {
        ModuleId = moduleId;
        DefinitionCode = definitionCode;
        AlertName = alertName;
    }
    
    public bool ShouldTrigger(ModuleId moduleId, LogMeasurement measurement)
    {
        if (moduleId != ModuleId || DefinitionCode != measurement.Code)
        {
            return false;
        }

        return Match(measurement.Value);
    }

    protected abstract bool Match(double value);
}
