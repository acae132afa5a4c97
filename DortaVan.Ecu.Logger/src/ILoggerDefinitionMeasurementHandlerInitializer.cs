/*
 * Initializes a handler asynchronously with static definitions and computed definitions, both
 * grouped per module id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger;

public interface ILoggerDefinitionMeasurementHandlerInitializer
{
    Task InitializeAsync(IReadOnlyDictionary<ModuleId, IReadOnlyList<LoggerDefinitionRecord>> definitions,
        IReadOnlyDictionary<ModuleId, IReadOnlyList<DynamicLoggerDefinitionRecord>> dynamicDefinitions);
}
