/*
 * Returns definition records asynchronously for one ModuleId, a VIN, an engine and an ECU
 * architecture, with the last three passed as strings.
 */
namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface ILoggerDefinitionsRepository
    {
        Task<IReadOnlyList<LoggerDefinitionRecord>> GetEnabledAsync(ModuleId moduleId, string vin, string engine, string ecuArchitecture);
    }
}
