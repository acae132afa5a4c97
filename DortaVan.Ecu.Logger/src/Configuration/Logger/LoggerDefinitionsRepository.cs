/*
 * Works out which logger definitions are enabled for a module and vehicle by combining the engine
 * and architecture templates with the vehicle's per-module user selections. Results are kept in
 * three dictionaries, and any change raised by the user configuration repository clears all of
 * them.
 */
using DortaVan.Cache;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    public class LoggerDefinitionsRepository : ILoggerDefinitionsRepository
    {
        private readonly ILoggerDefinitionTemplateRepository _loggerDefinitionTemplateRepository;
        private readonly IRepository<LoggerDefinitionUserConfiguration> _loggerDefinitionUserRepository;
        /// <summary>
        /// Holds the last template list seen for each engine and architecture pair, so the next
        /// call can tell whether the template repository returned the same instance.
        /// </summary>
        private Dictionary<(string, string), IReadOnlyList<LoggerDefinitionRecord>> _cachedDefinitions;
        private Dictionary<string, IEnumerable<LoggerDefinitionUserConfiguration>> _cachedUserConfig;
        private Dictionary<(ModuleId, string, string, string), IReadOnlyList<LoggerDefinitionRecord>> _cachedEnabled;

        public LoggerDefinitionsRepository(ILoggerDefinitionTemplateRepository loggerDefinitionTemplateRepository, IRepository<LoggerDefinitionUserConfiguration> loggerDefinitionUserRepository)
        {
            _cachedDefinitions = new Dictionary<(string, string), IReadOnlyList<LoggerDefinitionRecord>>();
            _cachedUserConfig = new Dictionary<string, IEnumerable<LoggerDefinitionUserConfiguration>>();
            _cachedEnabled = new Dictionary<(ModuleId, string, string, string), IReadOnlyList<LoggerDefinitionRecord>>();
            _loggerDefinitionTemplateRepository = loggerDefinitionTemplateRepository;
            _loggerDefinitionUserRepository = loggerDefinitionUserRepository;
            // Clearing on Changed makes the next GetEnabledAsync call recompute instead of relying
            // only on the instance comparison.
            _loggerDefinitionUserRepository.Changed += (o, e) =>
            {
                _cachedDefinitions.Clear();
                _cachedEnabled.Clear();
                _cachedUserConfig.Clear();
            };
        }

        public async Task<IReadOnlyList<LoggerDefinitionRecord>> GetEnabledAsync(ModuleId moduleId, string vin, string engine, string ecuArchitecture)
        {
            // Both sources are queried on every call. The caches only skip recomputing the filter,
            // not these fetches.
            var definitions = await _loggerDefinitionTemplateRepository.GetAsync(engine, ecuArchitecture);
            var userConfig = await _loggerDefinitionUserRepository.GetAllAsync(vin);
            var definitionsKey = (engine, ecuArchitecture);
            var enabledKey = (moduleId, vin, engine, ecuArchitecture);
            // A hit needs the fetched lists to be the very same instances as before and an
            // existing enabled entry. The comparison is by reference on interface types, so a new
            // but equal list forces recomputation.
            if (_cachedDefinitions.TryGetValue(definitionsKey, out var cachedDefinitions) && cachedDefinitions == definitions &&
                _cachedUserConfig.TryGetValue(vin, out var cachedUserConfig) && cachedUserConfig == userConfig &&
                _cachedEnabled.TryGetValue(enabledKey, out var cachedEnabled))
            {
                return cachedEnabled;
            }

            _cachedDefinitions[definitionsKey] = definitions;
            _cachedUserConfig[vin] = userConfig;

            // For each definition, the first user entry with the same module and code decides.
            // With no such entry, the template default applies.
            var enabled = definitions.Where(x => (IsEnabled(x, moduleId, userConfig.FirstOrDefault(uc => uc.ModuleId == moduleId && x.Code == uc.DefinitionCode)))).ToList();
            // The enabled cache is keyed by module, vin and definition key, while the other caches
            // are keyed by definition key and vin.
            definitions = _cachedEnabled[enabledKey] = enabled;
            return definitions;
        }

        /// <summary>
        /// Without a user entry, Ecm falls back to InitiallySelected and EcmSlave to
        /// SlaveInitiallySelected. Whenever a user entry is present, its Selected value is
        /// returned.
        /// </summary>
        private bool IsEnabled(LoggerDefinitionRecord definition, ModuleId moduleId, LoggerDefinitionUserConfiguration userConfig)
        {
            if (userConfig == null && moduleId == ModuleId.Ecm)
            {
                return definition.InitiallySelected;
            }

            if (userConfig == null && moduleId == ModuleId.EcmSlave)
            {
                return definition.SlaveInitiallySelected;
            }

            return userConfig.Selected;
        }
    }
}
