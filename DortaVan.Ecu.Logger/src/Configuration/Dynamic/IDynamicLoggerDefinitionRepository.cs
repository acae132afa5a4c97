/*
 * Maps LoggerDefinitionRecord lists to DynamicLoggerDefinitionRecord lists in two ways:
 * GetEnabledAsync also takes a ModuleId and a VIN and is awaited, while Create takes only the
 * records and returns synchronously.
 */
namespace DortaVan.Ecu.Logger.Configuration.Dynamic
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface IDynamicLoggerDefinitionRepository
    {
        Task<IReadOnlyList<DynamicLoggerDefinitionRecord>> GetEnabledAsync(ModuleId moduleId, string vin, IReadOnlyList<LoggerDefinitionRecord> records);

        IReadOnlyList<DynamicLoggerDefinitionRecord> Create(IReadOnlyList<LoggerDefinitionRecord> records);
    }
}
