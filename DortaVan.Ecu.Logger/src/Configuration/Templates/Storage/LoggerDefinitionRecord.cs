/*
 * One logger definition keyed by Code, with optional text fields. The engine and ECU filters are
 * expressions, and DeveloperMode hides the definition unless that flag is enabled.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates.Storage;

public class LoggerDefinitionRecord
{
    public string Code { get; set; }
    public string? Group { get; set; }
    public string? Unit { get; set; }
    public string? Name { get; set; }
    public string? A2lMeasurementName { get; set; }
    public string? EngineFilter { get; set; }
    public string? EcuFilter { get; set; }
    public bool InitiallySelected { get; set; }
    public bool SlaveInitiallySelected { get; set; }
    public bool DeveloperMode { get; set; }
}
