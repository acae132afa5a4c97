/*
 * Identifies a definition by ModuleId, Name and A2lMeasurementName, all three read-only.
 */
namespace DortaVan.Ecu.Logger.Configuration.User.Storage
{
    using DortaVan.Ecu.Client.Connection.Contract;

    public interface ILoggerDefinitionName
    {
        ModuleId ModuleId { get; }
        string Name { get; }
        string A2lMeasurementName { get; }
    }
}
