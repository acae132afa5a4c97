/*
 * Exposes one ModuleId with its plain and dynamic definitions, setup and check methods, and
 * ReadAsync, which returns byte arrays keyed by UDS_RecordIdentifier.
 */
namespace DortaVan.Ecu.Logger
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Ecu.Logger.Configuration.Dynamic;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface IModuleDataReader
    {
        IReadOnlyList<LoggerDefinitionRecord> HandledDefinitions { get; }

        IReadOnlyList<DynamicLoggerDefinitionRecord> HandledDynamicDefinitions { get; }

        public ModuleId ModuleId { get; }

        Task InitializeAsync();

        void EnsureValidModuleSelected();

        Task EnsureValidCarConnectedAsync();

        /// <summary>
        /// ReadAsync returns the same dictionary type that GetMeasurements takes, so the two calls
        /// chain directly.
        /// </summary>
        Task<IReadOnlyDictionary<UDS_RecordIdentifier, byte[]>> ReadAsync();

        LogMeasurements GetMeasurements(IReadOnlyDictionary<UDS_RecordIdentifier, byte[]> data);
    }
}
