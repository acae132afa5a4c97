/*
 * Builds a read-only list of dev definition records from one module info value.
 */
namespace DortaVan.Ecu.Logger.Configuration.Dev
{
    using System.Collections.Generic;

    public interface IDevLoggerDefinitionRepository
    {
        IReadOnlyList<DevLoggerDefinitionRecord> Create(LoggerCarModuleInfo moduleInfo);
    }
}
