/*
 * Holds one user alert setting for a logger definition on a module: its type, its on/off state,
 * its numeric arguments and an optional alert name.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger.Configuration.User.Storage;

public class LoggerAlertUserConfiguration : ILoggerDefinitionName
{
    public LoggerAlertType Type { get; set; }
    public ModuleId ModuleId { get; set; }
    public string DefinitionCode { get; set; } = null!;
    public string Name { get; set; } = null!;
    public string A2lMeasurementName { get; set; } = null!;
    public bool Enabled { get; set; }
    public List<double> Arguments { get; set; } = [];

    public string? AlertName { get; set; }

    /// <summary>
    /// Copies Arguments into a new list so edits to the clone leave the original untouched; a null
    /// list becomes empty.
    /// </summary>
    public LoggerAlertUserConfiguration Clone() =>
        new()
        {
            Type = Type,
            ModuleId = ModuleId,
            DefinitionCode = DefinitionCode,
            Name = Name,
            A2lMeasurementName = A2lMeasurementName,
            Enabled = Enabled,
            Arguments = Arguments?.ToList() ?? [],
            AlertName = AlertName,
        };
}
