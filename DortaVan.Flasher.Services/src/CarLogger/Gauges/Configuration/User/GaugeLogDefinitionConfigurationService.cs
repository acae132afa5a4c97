/*
 * Builds and saves the per-car gauge settings that the logger UI shows. For the connected car it
 * collects the enabled logger definitions for each module, plus dynamic definitions for those same
 * modules, and pairs each one with a stored configuration record or a default. Records live in a
 * repository partitioned by the car's VIN and keyed by a string made from module and definition
 * code, so a read and a write for one gauge only meet when both build their key through GetKey.
 * Display templates supply order and initial visibility. Dynamic definitions are converted into
 * the same record and display shapes, so one pipeline handles both kinds. The getters sort by
 * order, then put visible gauges first, then sort by name.
 */
namespace DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using DortaVan.Cache;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Ecu.Logger.Configuration.Dynamic;
    using DortaVan.Ecu.Logger.Configuration.Logger;
    using DortaVan.Ecu.Logger.Configuration.Templates;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
    using DortaVan.Flasher.Services.Cars;
    using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Infra;
    using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;
    using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
    using DortaVan.Flasher.Services.DevMode;
    using DortaVan.Flasher.Services.Models;

    public class GaugeLogDefinitionConfigurationService : IGaugeLogDefinitionConfigurationService
    {
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Holds one configuration record per gauge, partitioned by VIN and looked up by the string
        /// from GetKey.
        /// </summary>
        private readonly IRepository<GaugeLogDefinitionConfigurationRecord> _repository;
        private readonly ILoggerDefinitionsRepository _loggerDefinitionsRepository;
        private readonly ILoggerDefinitionDisplayTemplateRepository _loggerDefinitionDisplayTemplateRepository;
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IDynamicLoggerDefinitionRepository _dynamicLoggerDefinitionRepository;

        public GaugeLogDefinitionConfigurationService(
            IDCANService dCANService,
            IRepository<GaugeLogDefinitionConfigurationRecord> repository,
            ILoggerDefinitionsRepository loggerDefinitionsRepository,
            ILoggerDefinitionDisplayTemplateRepository loggerDefinitionDisplayTemplateRepository,
            ILoggerPreferenceService loggerPreferenceService,
            IDevModeAccessor devModeAccessor,
            IDynamicLoggerDefinitionRepository dynamicLoggerDefinitionRepository)
        {
            _dCANService = dCANService;
            _repository = repository;
            _loggerDefinitionsRepository = loggerDefinitionsRepository;
            _loggerDefinitionDisplayTemplateRepository = loggerDefinitionDisplayTemplateRepository;
            _loggerPreferenceService = loggerPreferenceService;
            _devModeAccessor = devModeAccessor;
            _dynamicLoggerDefinitionRepository = dynamicLoggerDefinitionRepository;
        }

        /// <summary>
        /// Returns the configuration each static definition has when nothing is stored. Dynamic
        /// entries go through GetGaugeConfigAsync, so a stored record for a dynamic gauge still
        /// replaces its default.
        /// </summary>
        public async Task<IEnumerable<GaugeUserInterfaceConfig>> GetDefaultsAsync()
        {
            var car = await _dCANService.GetConnectedCar();

            var definitions = await GetDefinitionRecordsAsync(car);

            var displayDefinitions = await _loggerDefinitionDisplayTemplateRepository.GetAsync();

            // The ToDictionary copy is needed because the IDictionary result is not statically an
            // IReadOnlyDictionary. Dynamic definitions are looked up only for the modules present
            // in it.
            var dynamicDefinitions = await GetDynamicDefinitionRecordsAsync(
                car,
                definitions.ToDictionary(x => x.Key, x => x.Value));

            var result = new List<(int, GaugeUserInterfaceConfig)>();

            // Flattens the module-to-list map into (module, definition) pairs, so a code enabled
            // under both modules yields two gauges with different keys.
            foreach (var definition in definitions.SelectMany(x => x.Value.Select(v => (x.Key, v))))
            {
                var displayDef = displayDefinitions
                    .FirstOrDefault(x => x.DefinitionCode == definition.v.Code);

                var defaultConfig = GetDefault(
                    definition.Key,
                    definition.v,
                    displayDef);

                // A definition with no display template sorts at order 10000, and GetDefault makes
                // it hidden because displayDef is null.
                result.Add((displayDef?.Order ?? 10000, defaultConfig));
            }

            foreach (var dynamicDefinition in dynamicDefinitions.SelectMany(x => x.Value.Select(v => (x.Key, v))))
            {
                var displayDef = GetDynamicDisplayDefinition(dynamicDefinition.v);
                var definition = GetDynamicLoggerDefinition(dynamicDefinition.v);

                // Dynamic entries always carry their own display record, so they never fall back
                // to order 10000.
                var gaugeConfig = await GetGaugeConfigAsync(displayDef, car.VIN, dynamicDefinition.Key, definition);

                result.Add((displayDef.Order, gaugeConfig));
            }

            // Ties on order put visible gauges first, because true sorts after false and the sort
            // is descending; remaining ties sort by name. Example: orders 5, 5 and 10 with
            // visibility false, true, true give the visible order-5 gauge, then the hidden order-5
            // gauge, then the order-10 gauge.
            return result
                .OrderBy(x => x.Item1)
                .ThenByDescending(x => x.Item2.Visible)
                .ThenBy(x => x.Item2.Name)
                .Select(x => x.Item2)
                .ToList();
        }

        /// <summary>
        /// Collects the same gauges as GetAllAsync but returns the raw definition, the display
        /// record and the module. This serves callers that need template data such as precision,
        /// min and max. The gauge config is used only for sorting and to supply the module.
        /// </summary>
        public async Task<IReadOnlyList<(LoggerDefinitionRecord, LoggerDefinitionDisplayRecord, ModuleId)>> GetCompleteAllAsync()
        {
            var car = await _dCANService.GetConnectedCar();

            var definitions = await GetDefinitionRecordsAsync(car);

            var dynamicDefinitions = await GetDynamicDefinitionRecordsAsync(
                car,
                definitions.ToDictionary(x => x.Key, x => x.Value));

            var displayDefinitions = await _loggerDefinitionDisplayTemplateRepository.GetAsync();

            var result = new List<(LoggerDefinitionRecord, LoggerDefinitionDisplayRecord, GaugeUserInterfaceConfig)>();

            foreach (var definition in definitions.SelectMany(x => x.Value.Select(v => (x.Key, v))))
            {
                // This fallback display record sets only the code, so its Order and
                // InitiallyVisible keep LoggerDefinitionDisplayRecord's own defaults rather than
                // the explicit 10000 and false used in GetAllAsync.
                var displayDef = displayDefinitions
                                     .FirstOrDefault(x => x.DefinitionCode == definition.v.Code)
                                 ?? new LoggerDefinitionDisplayRecord
                                 {
                                     DefinitionCode = definition.v.Code
                                 };

                var gaugeConfig = await GetGaugeConfigAsync(displayDef, car.VIN, definition.Key, definition.v);

                result.Add((definition.v, displayDef, gaugeConfig));
            }

            foreach (var dynamicDefinition in dynamicDefinitions.SelectMany(x => x.Value.Select(v => (x.Key, v))))
            {
                var displayDef = GetDynamicDisplayDefinition(dynamicDefinition.v);
                var definition = GetDynamicLoggerDefinition(dynamicDefinition.v);

                var gaugeConfig = await GetGaugeConfigAsync(displayDef, car.VIN, dynamicDefinition.Key, definition);

                result.Add((definition, displayDef, gaugeConfig));
            }

            return result
                .OrderBy(x => x.Item2.Order)
                .ThenByDescending(x => x.Item3.Visible)
                .ThenBy(x => x.Item3.Name)
                .Select(x => (x.Item1, x.Item2, x.Item3.ModuleId))
                .ToList();
        }

        /// <summary>
        /// Returns the current settings for every enabled gauge: the stored record where one
        /// exists, otherwise a default built from the display template.
        /// </summary>
        public async Task<IEnumerable<GaugeUserInterfaceConfig>> GetAllAsync()
        {
            var car = await _dCANService.GetConnectedCar();

            var definitions = await GetDefinitionRecordsAsync(car);

            var dynamicDefinitions = await GetDynamicDefinitionRecordsAsync(
                car,
                definitions.ToDictionary(x => x.Key, x => x.Value));

            var displayDefinitions = await _loggerDefinitionDisplayTemplateRepository.GetAsync();

            var result = new List<(int, GaugeUserInterfaceConfig)>();

            foreach (var definition in definitions.SelectMany(x => x.Value.Select(v => (x.Key, v))))
            {
                // Definitions without a template get order 10000 and start hidden, which places
                // them after any templated gauge with a lower order.
                var displayDef = displayDefinitions
                                     .FirstOrDefault(x => x.DefinitionCode == definition.v.Code)
                                 ?? new LoggerDefinitionDisplayRecord
                                 {
                                     DefinitionCode = definition.v.Code,
                                     InitiallyVisible = false,
                                     Order = 10000
                                 };

                var gaugeConfig = await GetGaugeConfigAsync(displayDef, car.VIN, definition.Key, definition.v);

                result.Add((displayDef.Order, gaugeConfig));
            }

            foreach (var dynamicDefinition in dynamicDefinitions.SelectMany(x => x.Value.Select(v => (x.Key, v))))
            {
                var displayDef = GetDynamicDisplayDefinition(dynamicDefinition.v);
                var definition = GetDynamicLoggerDefinition(dynamicDefinition.v);

                var gaugeConfig = await GetGaugeConfigAsync(displayDef, car.VIN, dynamicDefinition.Key, definition);

                result.Add((displayDef.Order, gaugeConfig));
            }

            return result
                .OrderBy(x => x.Item1)
                .ThenByDescending(x => x.Item2.Visible)
                .ThenBy(x => x.Item2.Name)
                .Select(x => x.Item2)
                .ToList();
        }

        /// <summary>
        /// Performs a merge save. It starts from the full current list, stored or defaulted, so
        /// that a record is written for every known gauge, then overwrites or adds the passed
        /// configs by key. ToDictionary throws ArgumentException if two current gauges share a key,
        /// for example a dynamic and a static definition with the same code in one module.
        /// </summary>
        public async Task SetAsync(IEnumerable<GaugeUserInterfaceConfig> configs)
        {
            var car = await _dCANService.GetConnectedCar();

            var currentSaveValue = (await GetAllAsync())
                .Select(ToRecord)
                .ToDictionary(x => GetKey(x.ModuleId, x.DefinitionCode), x => x);

            var newSaveValue = configs
                .Select(ToRecord);

            // A later entry with the same key overwrites an earlier one. Configs for gauges that
            // are not in the current list are still added and saved.
            foreach (var config in newSaveValue)
            {
                var key = GetKey(config.ModuleId, config.DefinitionCode);

                currentSaveValue[key] = config;
            }

            await _repository.SetMultipleAsync(car.VIN, currentSaveValue);
        }

        /// <summary>
        /// Updates one gauge. It loads the stored record or starts a new one, then overwrites
        /// shape, presentation and visibility. The loaded record is modified in place, not copied.
        /// </summary>
        public async Task SetAsync(
            ModuleId moduleId,
            string definitionCode,
            GaugeLogShape shape,
            GaugePresentationType presentationType,
            bool visible)
        {
            var car = await _dCANService.GetConnectedCar();

            var key = GetKey(moduleId, definitionCode);

            var currentSaveValue = await _repository.GetAsync(car.VIN, key) ??
                                   new GaugeLogDefinitionConfigurationRecord
                                   {
                                       ModuleId = moduleId,
                                       DefinitionCode = definitionCode,
                                   };

            var newSaveValue = currentSaveValue;
            // The shape is cloned so that later changes to the caller's object do not alter the
            // saved record. A null shape stays null.
            newSaveValue.Shape = shape?.Clone();
            newSaveValue.PresentationType = presentationType;
            newSaveValue.Visible = visible;

            await _repository.SetAsync(car.VIN, key, newSaveValue);
        }

        /// <summary>
        /// Saves one gauge in full and, for each related gauge in brothers, only its shape, all in
        /// a single SetManyAsync call keyed by VIN.
        /// </summary>
        public async Task SetAsync(
            GaugeUserInterfaceConfig config,
            Dictionary<(ModuleId, string), GaugeLogShape> brothers)
        {
            var car = await _dCANService.GetConnectedCar();

            var key = GetKey(config.ModuleId, config.DefinitionCode);

            var currentSaveValue = await _repository.GetAsync(car.VIN, key) ??
                                   new GaugeLogDefinitionConfigurationRecord
                                   {
                                       ModuleId = config.ModuleId,
                                       DefinitionCode = config.DefinitionCode,
                                   };

            var newSaveValue = currentSaveValue;
            newSaveValue.Shape = config.Shape?.Clone();
            newSaveValue.PresentationType = config.PresentationType;
            newSaveValue.Visible = config.Visible;

            var saveResult = new Dictionary<string, GaugeLogDefinitionConfigurationRecord>
            {
                [key] = newSaveValue
            };

            foreach (var brother in brothers)
            {
                var brotherKey = GetKey(brother.Key.Item1, brother.Key.Item2);

                // A brother with no stored record is created visible and circular. This differs
                // from GetDefault, which takes visibility from the template.
                var brotherValue = await _repository.GetAsync(car.VIN, brotherKey) ??
                                   new GaugeLogDefinitionConfigurationRecord
                                   {
                                       ModuleId = brother.Key.Item1,
                                       DefinitionCode = brother.Key.Item2,
                                       Visible = true,
                                       PresentationType = GaugePresentationType.Circular
                                   };

                var brotherToSave = brotherValue;
                brotherToSave.Shape = brother.Value?.Clone();

                // Add throws ArgumentException if a brother has the same key as config, because
                // config's key is already in saveResult.
                saveResult.Add(brotherKey, brotherToSave);
            }

            await _repository.SetManyAsync(car.VIN, saveResult);
        }

        public async Task<GaugeUserInterfaceConfig> GetAsync(
            ModuleId moduleId,
            string definitionCode,
            GaugeLogDefinition definition)
        {
            var car = await _dCANService.GetConnectedCar();

            var key = GetKey(moduleId, definitionCode);

            // With no stored record, the gauge is circular with no shape, visible as the display
            // template says (as in GetAllAsync).
            var currentConfig = await _repository.GetAsync(car.VIN, key) ??
                                new GaugeLogDefinitionConfigurationRecord
                                {
                                    ModuleId = moduleId,
                                    DefinitionCode = definitionCode,
                                    Shape = null,
                                    PresentationType = GaugePresentationType.Circular,
                                    Visible = definition?.DisplayRecord?.InitiallyVisible ?? false,
                                };

            return FromRecord(currentConfig, definition);
        }

        /// <summary>
        /// The key is the module's string form directly followed by the definition code, with no
        /// separator. Every read and write builds its key here so that the keys match.
        /// </summary>
        private static string GetKey(ModuleId moduleId, string definitionCode)
        {
            return $"{moduleId}{definitionCode}";
        }

        /// <summary>
        /// Adds the master list only when preferences allow logging it. Adds the slave list when
        /// either the normal or the dev-mode slave check passes. If neither applies, the dictionary
        /// is empty and every getter returns an empty list.
        /// </summary>
        private async Task<IDictionary<ModuleId, IReadOnlyList<LoggerDefinitionRecord>>> GetDefinitionRecordsAsync(Car car)
        {
            var definitions = new Dictionary<ModuleId, IReadOnlyList<LoggerDefinitionRecord>>();

            var loggerPreference = await _loggerPreferenceService.GetCarConfiguration();

            if (loggerPreference.ShouldLogMasterModule())
            {
                definitions[ModuleId.Master] = await _loggerDefinitionsRepository
                    .GetEnabledAsync(ModuleId.Master, car.VIN, car.EngineCode, car.EcuArchitecture);
            }

            if (loggerPreference.ShouldLogSlaveModule(car) || loggerPreference.ShouldDevLogSlaveModule(_devModeAccessor))
            {
                definitions[ModuleId.Slave] = await _loggerDefinitionsRepository
                    .GetEnabledAsync(ModuleId.Slave, car.VIN, car.EngineCode, car.EcuArchitecture);
            }

            return definitions;
        }

        /// <summary>
        /// Fetches dynamic definitions for each module already chosen, passing that module's static
        /// list to the repository. A module absent from records gets no dynamic entries.
        /// </summary>
        private async Task<IReadOnlyDictionary<ModuleId, IReadOnlyList<DynamicLoggerDefinitionRecord>>> GetDynamicDefinitionRecordsAsync(
            Car car,
            IReadOnlyDictionary<ModuleId, IReadOnlyList<LoggerDefinitionRecord>> records)
        {
            var result = new Dictionary<ModuleId, IReadOnlyList<DynamicLoggerDefinitionRecord>>();

            foreach (var module in records)
            {
                var dynamicDefinitions = await _dynamicLoggerDefinitionRepository
                    .GetEnabledAsync(module.Key, car.VIN, module.Value);

                result[module.Key] = dynamicDefinitions;
            }

            return result;
        }

        /// <summary>
        /// A stored record decides shape, presentation and visibility, while the name and A2L
        /// measurement always come from the definition record. Without a stored record, the default
        /// from GetDefault is returned.
        /// </summary>
        private async Task<GaugeUserInterfaceConfig> GetGaugeConfigAsync(
            LoggerDefinitionDisplayRecord displayDef,
            string vin,
            ModuleId moduleId,
            LoggerDefinitionRecord record)
        {
            var key = GetKey(moduleId, record.Code);

            var config = await _repository.GetAsync(vin, key);

            GaugeUserInterfaceConfig gaugeConfig = config != null ? FromRecord(config, record) : null;

            if (gaugeConfig == null)
            {
                gaugeConfig = GetDefault(moduleId, record, displayDef);
            }

            return gaugeConfig;
        }

        /// <summary>
        /// The default gauge is circular with no shape and is visible only if the display template
        /// says so. A null template means the gauge is hidden.
        /// </summary>
        private GaugeUserInterfaceConfig GetDefault(
            ModuleId moduleId,
            LoggerDefinitionRecord record,
            LoggerDefinitionDisplayRecord displayDef)
        {
            return new GaugeUserInterfaceConfig
            {
                DefinitionCode = record.Code,
                ModuleId = moduleId,
                PresentationType = GaugePresentationType.Circular,
                Shape = null,
                Visible = displayDef?.InitiallyVisible ?? false,
                A2lMeasurementName = record.A2lMeasurementName,
                Name = record.Name,
            };
        }

        /// <summary>
        /// Keeps only the persisted fields. The name and A2L measurement are dropped here and are
        /// read again from the definition when the record is loaded.
        /// </summary>
        private GaugeLogDefinitionConfigurationRecord ToRecord(GaugeUserInterfaceConfig config)
        {
            return new GaugeLogDefinitionConfigurationRecord
            {
                ModuleId = config.ModuleId,
                DefinitionCode = config.DefinitionCode,
                PresentationType = config.PresentationType,
                Shape = config.Shape?.Clone(),
                Visible = config.Visible,
            };
        }

        private GaugeUserInterfaceConfig FromRecord(GaugeLogDefinitionConfigurationRecord config, LoggerDefinitionRecord definition)
        {
            return new GaugeUserInterfaceConfig
            {
                ModuleId = config.ModuleId,
                DefinitionCode = config.DefinitionCode,
                PresentationType = config.PresentationType,
                Shape = config.Shape?.Clone(),
                Visible = config.Visible,
                A2lMeasurementName = definition.A2lMeasurementName,
                Name = definition.Name,
            };
        }

        /// <summary>
        /// Works the same as the overload above, for callers that hold a GaugeLogDefinition instead
        /// of a definition record.
        /// </summary>
        private GaugeUserInterfaceConfig FromRecord(GaugeLogDefinitionConfigurationRecord config, GaugeLogDefinition definition)
        {
            return new GaugeUserInterfaceConfig
            {
                ModuleId = config.ModuleId,
                DefinitionCode = config.DefinitionCode,
                PresentationType = config.PresentationType,
                Shape = config.Shape?.Clone(),
                Visible = config.Visible,
                A2lMeasurementName = definition.A2lMeasurementName,
                Name = definition.Name,
            };
        }

        /// <summary>
        /// Converts a dynamic definition to the static record shape, so that GetGaugeConfigAsync
        /// and GetDefault handle both kinds alike.
        /// </summary>
        private static LoggerDefinitionRecord GetDynamicLoggerDefinition(DynamicLoggerDefinitionRecord dynamicDefinition)
        {
            return new LoggerDefinitionRecord
            {
                A2lMeasurementName = dynamicDefinition.A2lMeasurementName,
                Code = dynamicDefinition.Code,
                Group = dynamicDefinition.Group,
                InitiallySelected = true,
                Name = dynamicDefinition.Name,
                Unit = dynamicDefinition.Unit
            };
        }

        /// <summary>
        /// Dynamic gauges take order, precision and limits from their own definition. They start
        /// visible because InitiallyVisible is set to true.
        /// </summary>
        private static LoggerDefinitionDisplayRecord GetDynamicDisplayDefinition(
            DynamicLoggerDefinitionRecord dynamicDefinition)
        {
            return new LoggerDefinitionDisplayRecord
            {
                DefinitionCode = dynamicDefinition.Code,
                Order = dynamicDefinition.Order,
                Precision = dynamicDefinition.Precision,
                InitiallyVisible = true,
                Min = dynamicDefinition.Min,
                Max = dynamicDefinition.Max
            };
        }
    }
}
