/*
 * Pairs a logger definition record with its module and display record, copying the record's code,
 * name and A2L measurement name into read-only properties. It can then build a gauge measurement
 * from the same three inputs.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.Flasher.Services.CarLogger.Gauges
{
    public class GaugeLogDefinition : ILoggerDefinitionName
    {
        /// <summary>
        /// The whole record is kept so that GetDefaultMeasurement can pass it on in full, not just
        /// the three copied fields.
        /// </summary>
        private readonly LoggerDefinitionRecord _definitionRecord;

        public ModuleId ModuleId { get; }

        public string DefinitionCode { get; }

        public string Name { get; }

        public string A2lMeasurementName { get; }

        internal LoggerDefinitionDisplayRecord DisplayRecord { get; }

        public GaugeLogDefinition(ModuleId module, LoggerDefinitionRecord definitionRecord, LoggerDefinitionDisplayRecord displayRecord)
        {
            this._definitionRecord = definitionRecord;
            this.ModuleId = module;
            this.DisplayRecord = displayRecord;
            DefinitionCode = definitionRecord.Code;
            Name = definitionRecord.Name;
            A2lMeasurementName = definitionRecord.A2lMeasurementName;
        }

        /// <summary>
        /// Each call builds a new GaugeLogMeasurement from the module, record and display record
        /// given to the constructor.
        /// </summary>
        public GaugeLogMeasurement GetDefaultMeasurement()
        {
            return new GaugeLogMeasurement(this.ModuleId, this._definitionRecord, DisplayRecord);
        }
    }
}
