/*
 * From the same definition records and module info, derives either an AddressGroupPointer list or
 * an IdPointer list, each through its own async call, so callers needing both await two tasks.
 */
namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface ILoggerDefinitionEcuPointersFactory
    {
        Task<IReadOnlyList<AddressGroupPointer>> CreateAddressGroupPointersAsync(IReadOnlyList<LoggerDefinitionRecord> definitions, LoggerCarModuleInfo moduleInfo);

        Task<IReadOnlyList<IdPointer>> CreateIdPointersAsync(IReadOnlyList<LoggerDefinitionRecord> definitions, LoggerCarModuleInfo moduleInfo);
    }
}
