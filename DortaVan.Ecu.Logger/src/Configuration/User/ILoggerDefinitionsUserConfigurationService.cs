/*
 * Reads and stores definition user configurations by module, VIN, engine and ECU architecture;
 * GetDefaultAsync takes a source and a destination ModuleId and no VIN.
 */
namespace DortaVan.Ecu.Logger.Configuration.User
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Ecu.Logger.Configuration.User.Storage;

    public interface ILoggerDefinitionsUserConfigurationService
    {
        Task<IReadOnlyList<LoggerDefinitionUserConfiguration>> GetAsync(ModuleId moduleId, string vin, string engine, string ecuArchitecture);

        Task<IReadOnlyList<LoggerDefinitionUserConfiguration>> GetDefaultAsync(ModuleId sourceModuleId, ModuleId destinationModuleId, string engine, string ecuArchitecture);

        /// <summary>
        /// Selection maps each ModuleId to a string-to-bool dictionary, so one call covers several
        /// modules.
        /// </summary>
        Task SetAsync(string vin, string engine, string ecuArchitecture, IReadOnlyDictionary<ModuleId, Dictionary<string, bool>> selection);
    }
}
