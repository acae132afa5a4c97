/*
 * A fluent builder: Create and each With method return IModuleDataReaderBuilder so calls chain,
 * and BuildAsync yields an IModuleDataReader from the supplied connection, module data and
 * definitions.
 */
namespace DortaVan.Ecu.Logger
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Client.Connection;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Ecu.Logger.Configuration.Dynamic;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface IModuleDataReaderBuilder
    {
        IModuleDataReaderBuilder Create();

        IModuleDataReaderBuilder WithConnection(IEcuConnection connection);

        /// <summary>
        /// Takes the ModuleId together with both the car info and the module info values.
        /// </summary>
        IModuleDataReaderBuilder WithModule(ModuleId moduleId, LoggerCarInfo loggerCarInfo, LoggerCarModuleInfo moduleInfo);

        IModuleDataReaderBuilder WithDefinitions(IReadOnlyList<LoggerDefinitionRecord> definitions, IReadOnlyList<DynamicLoggerDefinitionRecord> dynamicDefinitions);

        Task<IModuleDataReader> BuildAsync();
    }
}
