/*
 * Combines plain and dynamic definition records with module info into one
 * LoggerDefinitionBuffersDistribution, returned asynchronously; the factory has no other member.
 */
namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Ecu.Logger.Configuration.Dynamic;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface ILoggerDefinitionBuffersDistributionFactory
    {
        Task<LoggerDefinitionBuffersDistribution> CreateAsync(IReadOnlyList<LoggerDefinitionRecord> records, IReadOnlyList<DynamicLoggerDefinitionRecord> dynamicDefinitions, LoggerCarModuleInfo moduleInfo);
    }
}
