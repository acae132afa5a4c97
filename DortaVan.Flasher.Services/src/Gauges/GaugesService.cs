/*
 * Tracks live gauge readings and builds gauge definitions for a car's ECU modules.
 * InitializeGaugeServices stores the module list and VIN, and must run first, since the
 * GaugeValues getter and GetGaugeDefinitions loop over that module list. Every read of GaugeValues
 * builds one entry for each value definition on each module, and keeps the cached entries while
 * types and modules match. UpdateGaugeValue writes into that cached entry and raises
 * GaugeValueChanged. GetGaugeDefinitions reads logger settings from the car's file, with a shared
 * default file as backup, and orders each module's gauges by the settings' gauge list.
 */
using DortaVan.Files;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Localization.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DortaVan.Flasher.Services.Gauges
{
    public class GaugesService : IGaugesService
    {
        public event EventHandler<GaugeValue> GaugeValueChanged;
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IValueDefinitionRepository _valueDefinitionRepository;
        /// <summary>
        /// Null until the first read of GaugeValues, and set back to null when
        /// InitializeGaugeServices gets a different VIN.
        /// </summary>
        List<GaugeValue> _gaugeValues;

        /// <summary>
        /// Rebuilt on every read, but the cached list is replaced only when the entries change, so
        /// Min, Max and Value survive as long as the types and modules stay the same.
        /// </summary>
        List<GaugeValue> GaugeValues
        {
            get
            {
                List<GaugeValue> gaugeValuesTmp = new List<GaugeValue>();

                foreach (var moduleId in _moduleIds)
                {
                    // Every module gets an entry for every value definition of the stored VIN; two
                    // modules and three definitions give six entries.
                    var gaugeValues = _valueDefinitionRepository.GetValueDefinitions(_vin).Select(x => new GaugeValue()
                    {
                        Id = x.Type,
                        ModuleId = moduleId
                    }).ToList();

                    // LINQ's OrderBy is stable, so entries with the same type stay in module
                    // order: types A and B on modules M and S give A/M, A/S, B/M, B/S.
                    gaugeValuesTmp = gaugeValuesTmp?.Concat(gaugeValues)?.OrderBy(g => g.Id)?.ToList();
                }

                // A list with the same types and modules keeps the old cache.
                if (_gaugeValues == null || gaugeValuesTmp == null || !_gaugeValues.Select(g => new { g.Id, g.ModuleId }).SequenceEqual(gaugeValuesTmp.Select(g => new { g.Id, g.ModuleId })))
                {
                    _gaugeValues = gaugeValuesTmp;
                }

                return _gaugeValues;
            }
        }

        public GaugesService(IDirectoryPathFactory directoryPathFactory, IValueDefinitionRepository valueDefinitionRepository)
        {
            _directoryPathFactory = directoryPathFactory;
            _valueDefinitionRepository = valueDefinitionRepository;
        }

        public void UpdateGaugeValue(GaugeTypes type, DiagProtocolInterface.DiagProtocolBase.ModuleIds moduleId, decimal val, bool updateTextVal)
        {
            // Matches on both type and module; with no match, nothing changes and no event is
            // raised.
            var gaugeValue = GaugeValues?.Where(x => x.Id == type && x.ModuleId == moduleId).FirstOrDefault();
            if (gaugeValue != null)
            {
                // This is the cached object, so a list obtained earlier from GetCurrentGaugeValues
                // sees the change.
                gaugeValue.Value = val;

                if (val < gaugeValue.Min)
                {
                    gaugeValue.Min = val;
                }

                if (val > gaugeValue.Max)
                {
                    gaugeValue.Max = val;
                }

                gaugeValue.UpdateTextVal = updateTextVal;

                // Handlers receive the shared cached entry itself, which later updates keep
                // changing.
                GaugeValueChanged?.Invoke(this, gaugeValue);
            }
        }

        /// <summary>
        /// The order of this list sets the module order in both the value list and the definition
        /// list.
        /// </summary>
        List<DiagProtocolInterface.DiagProtocolBase.ModuleIds> _moduleIds;
        string _vin;

        public void InitializeGaugeServices(List<DiagProtocolInterface.DiagProtocolBase.ModuleIds> moduleIds, string vin)
        {
            // Another car starts from fresh values, even when its types and modules match.
            if (_vin != vin)
            {
                _gaugeValues = null;
            }
            // With an unchanged VIN the cache is kept, and the next GaugeValues read decides
            // whether it still fits the new module list.
            _moduleIds = moduleIds;
            _vin = vin;
        }

        IReadOnlyList<GaugeValue> IGaugesService.GetCurrentGaugeValues()
        {
            return GaugeValues;
        }

        IReadOnlyList<GaugeDefinition> IGaugesService.GetGaugeDefinitions(string vin, bool dualEcus)
        {
            // Definitions and file paths use the vin argument, while the modules come from the
            // last InitializeGaugeServices call.
            var valueDefinitions = _valueDefinitionRepository.GetValueDefinitions(vin);
            string carLoggerFilePath = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), "logger.json");
            string carLoggerDefaultFilePath = Path.Combine(_directoryPathFactory.GetPublicStoragePath(), "logger.json");

            var loggerSettings = LoggerSettings.LoadFromFile(filename: carLoggerFilePath, filenameBackupOption: carLoggerDefaultFilePath, dualEcus: dualEcus, forceLoadDefaults: false);

            // When either the log parameters or the gauge list has no entry for any current
            // module, the settings are loaded again with defaults forced.
            if (loggerSettings.EcuLogParameters.Where(val => _moduleIds.Contains(val.ModuleId)).Count() < 1 || loggerSettings.EcuGauges.Where(val => _moduleIds.Contains(val.ModuleId)).Count() < 1)
            {
                loggerSettings = LoggerSettings.LoadFromFile(filename: carLoggerFilePath, filenameBackupOption: carLoggerDefaultFilePath, dualEcus: dualEcus, forceLoadDefaults: true);
            }

            var gauges = new List<GaugeDefinition>();

            foreach (var moduleId in _moduleIds)
            {
                // Parameters whose type has no value definition are dropped. The rest are ranked
                // by their first position in the gauge list across all modules, and types missing
                // from it go last in parameter order: gauges [B, A] and parameters [A, C, B] give
                // B, A, C.
                var gaugeDefinitions = loggerSettings
                    .EcuLogParameters
                    .Where(val => val.ModuleId == moduleId)
                    .Select(val => valueDefinitions.FirstOrDefault(x => x.Type == val.GaugeType))
                    .Where(val => val != null)
                    .OrderBy(x => loggerSettings.EcuGauges.Select(g => g.GaugeType).ToList().Contains(x.Type) ? loggerSettings.EcuGauges.Select(g => g.GaugeType).ToList().IndexOf(x.Type) : int.MaxValue)
                    .Select(val => new GaugeDefinition()
                    {
                        Id = val.Type,
                        ModuleId = moduleId,
                        Title = GetGaugeModuleName(val.Label, moduleId, dualEcus),
                        Unit = val.Unit,
                        MeasurementType = val.MeasurementType
                    }).ToList();

                gauges = gauges.Concat(gaugeDefinitions).ToList();
            }

            if (gauges == null || gauges.Count() < 1)
            {
                return new List<GaugeDefinition>();
            }

            return gauges.ToList();
        }

        /// <summary>
        /// Appends a module suffix to the label unless it already contains either suffix. A
        /// DME_SLAVE label gets the slave suffix, and a DME_MASTER label stays unchanged when
        /// dualEcus is false and only one module is stored. The module count reads the stored
        /// module list, so it also needs InitializeGaugeServices first.
        /// </summary>
        public string GetGaugeModuleName(string label, DiagProtocolInterface.DiagProtocolBase.ModuleIds moduleId, bool dualEcus = false)
        {
            var gaugeTitle = label;

            if (!(gaugeTitle.Contains(AppResources.GaugeModuleName_Slave) || gaugeTitle.Contains(AppResources.GaugeModuleName_Master)))
            {
                // DME_SLAVE gets the slave suffix; any other module gets the master suffix only
                // with dual ECUs or more than one module.
                if (moduleId != DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER && moduleId == DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE)
                {
                    gaugeTitle += AppResources.GaugeModuleName_Slave;
                }
                else if (dualEcus || _moduleIds.Count() > 1)
                {
                    gaugeTitle += AppResources.GaugeModuleName_Master;
                }
            }

            return gaugeTitle;
        }
    }
}
