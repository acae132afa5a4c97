/*
 * Supplies the computed measurement records for a module. Create keeps those whose inputs the
 * module supports, and GetEnabledAsync also drops those the user has deselected for the vehicle.
 * GetEnabledAsync caches its result per module, VIN and records list. The cached result is reused
 * only while the user repository returns the same configuration instance, and any Changed event
 * clears both caches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Cache;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.Ecu.Logger.Configuration.Dynamic;

public class DynamicLoggerDefinitionRepository : IDynamicLoggerDefinitionRepository
{
    private readonly IRepository<LoggerDefinitionUserConfiguration> _loggerDefinitionUserRepository;

    private Dictionary<string, IEnumerable<LoggerDefinitionUserConfiguration>> _userConfigCache = new();
    /// <summary>
    /// The records part of the key is compared with the list's own Equals, which for List and
    /// arrays is reference identity. A different list with equal contents therefore misses the
    /// cache.
    /// </summary>
    private Dictionary<(ModuleId ModuleId, string Vin, object Records), IReadOnlyList<DynamicLoggerDefinitionRecord>> _cachedEnabled = new();

    public DynamicLoggerDefinitionRepository(IRepository<LoggerDefinitionUserConfiguration> loggerDefinitionUserRepository)
    {
        _loggerDefinitionUserRepository = loggerDefinitionUserRepository;

        _loggerDefinitionUserRepository.Changed += (o, e) =>
        {
            _cachedEnabled.Clear();
            _userConfigCache.Clear();
        };
    }

    public async Task<IReadOnlyList<DynamicLoggerDefinitionRecord>> GetEnabledAsync(ModuleId moduleId, string vin, IReadOnlyList<LoggerDefinitionRecord> records)
    {
        var userConfig = await _loggerDefinitionUserRepository.GetAllAsync(vin);

        // Reuse requires the fetched configuration to be the very instance cached for this VIN, so
        // a fresh copy from the repository forces a rebuild.
        if (_userConfigCache.TryGetValue(vin, out var cached) &&
            ReferenceEquals(cached, userConfig) &&
            _cachedEnabled.TryGetValue((moduleId, vin, records), out var result))
        {
            return result;
        }

        var enabled = Create()
            .Where(x => x.CanHandle(records))
            .Where(x =>
            {
                // A missing user entry for this module and code counts as enabled, so computed
                // records are on by default.
                var config = userConfig.FirstOrDefault(uc => uc.ModuleId == moduleId && x.Code == uc.DefinitionCode);
                return IsEnabled(config);
            }).ToList();

        _cachedEnabled[(moduleId, vin, records)] = enabled;
        _userConfigCache[vin] = userConfig;
        return enabled;
    }

    /// <summary>
    /// Applies the same input filtering as GetEnabledAsync but ignores user selection and caches
    /// nothing.
    /// </summary>
    public IReadOnlyList<DynamicLoggerDefinitionRecord> Create(IReadOnlyList<LoggerDefinitionRecord> records)
    {
        var result = new List<DynamicLoggerDefinitionRecord>();

        foreach (var availableDynamicRecord in Create())
        {
            if (availableDynamicRecord.CanHandle(records))
            {
                result.Add(availableDynamicRecord);
            }
        }

        return result;
    }

    /// <summary>
    /// Yields new instances on each enumeration; the power calculation is the only computed record
    /// returned.
    /// </summary>
    private IEnumerable<DynamicLoggerDefinitionRecord> Create()
    {
        yield return new PowerCalculationDynamicLoggerDefinitionRecord();
    }

    private bool IsEnabled(LoggerDefinitionUserConfiguration userConfig)
    {
        if (userConfig == null)
        {
            return true;
        }

        return userConfig.Selected;
    }
}
