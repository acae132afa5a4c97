/*
 * Holds the result of laying out a logger session. It carries the module's dev definitions, the
 * dynamic definitions that passed the factory's filter, and a map from each used buffer to the
 * pointers packed into it.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Dev;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using System.Collections.Generic;

namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    public class LoggerDefinitionBuffersDistribution
    {
        public IReadOnlyList<DevLoggerDefinitionRecord> DevDefinitions { get; }
        public IReadOnlyList<DynamicLoggerDefinitionRecord> DynamicDefinitions { get; }
        /// <summary>
        /// Keyed by buffer identifier. A buffer appears only if at least one pointer was packed
        /// into it, and the map is exposed as a mutable Dictionary.
        /// </summary>
        public Dictionary<UDS_RecordIdentifier, LoggerDefinitionBufferDistribution> BuffersDefinitions { get; }

        public LoggerDefinitionBuffersDistribution(
            IReadOnlyList<DevLoggerDefinitionRecord> devDefinitions,
            IReadOnlyList<DynamicLoggerDefinitionRecord> dynamicDefinitions,
            Dictionary<UDS_RecordIdentifier, LoggerDefinitionBufferDistribution> buffersDefinitions)
        {
            DevDefinitions = devDefinitions;
            DynamicDefinitions = dynamicDefinitions;
            BuffersDefinitions = buffersDefinitions;
        }
    }
}
