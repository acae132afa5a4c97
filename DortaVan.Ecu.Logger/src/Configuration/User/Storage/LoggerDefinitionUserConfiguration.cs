/*
 * Holds a user's on/off choice for one logger definition on one module, as saved per VIN.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger.Configuration.User.Storage;

public class LoggerDefinitionUserConfiguration : ILoggerDefinitionName
{
    public ModuleId ModuleId { get; set; }
    public string DefinitionCode { get; set; } = null!;
    public string Name { get; set; } = null!;
    public string A2lMeasurementName { get; set; } = null!;
    public bool Selected { get; set; }
    /// <summary>
    /// Set only for dynamic definitions; template-based entries leave it null.
    /// </summary>
    public string[]? DependendOn { get; set; } = null!;
}
