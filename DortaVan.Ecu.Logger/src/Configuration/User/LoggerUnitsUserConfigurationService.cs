/*
 * Derives a unit setting for each measurement group from template and dynamic logger definitions
 * and lays user choices saved per VIN over it. GetDefaultConfigurationAsync is the shared source:
 * every public method starts from its group/unit pairs, which leave out the StaticUnits group and
 * are sorted by group. GetAvailableUnits offers the conversion targets for one group plus its
 * default unit. SetAsync saves a full set keyed by group and falls back to defaults. GetAsync
 * returns stored choices where they exist.
 */
using DortaVan.Cache;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.Ecu.Logger.Configuration.User;

public class LoggerUnitsUserConfigurationService(IRepository<LoggerUnitUserConfiguration> loggerUnitUserRepository,
    ILoggerDefinitionUnitConversionTemplateRepository loggerDefinitionUnitConversionTemplateRepository,
    ILoggerDefinitionTemplateRepository loggerDefinitionTemplateRepository,
    IDynamicLoggerDefinitionRepository dynamicLoggerDefinitionRepository) : ILoggerUnitsUserConfigurationService
{
    /// <summary>
    /// Definitions in this group get no unit setting, so GetAvailableUnits throws for it because
    /// First finds no default.
    /// </summary>
    private const string ExcludedUnitGroup = "StaticUnits";
    private readonly IRepository<LoggerUnitUserConfiguration> _loggerUnitUserRepository = loggerUnitUserRepository;
    private readonly ILoggerDefinitionUnitConversionTemplateRepository _loggerDefinitionUnitConversionTemplateRepository = loggerDefinitionUnitConversionTemplateRepository;
    private readonly ILoggerDefinitionTemplateRepository _loggerDefinitionTemplateRepository = loggerDefinitionTemplateRepository;
    private readonly IDynamicLoggerDefinitionRepository _dynamicLoggerDefinitionRepository = dynamicLoggerDefinitionRepository;

    public async Task<IReadOnlyList<string>> GetAvailableUnits(string vin, string? engine, string? ecuArchitecture, string sourceGroup)
    {
        var defaults = await GetDefaultConfigurationAsync(engine, ecuArchitecture);
        var unitConversions = await _loggerDefinitionUnitConversionTemplateRepository.GetAsync();

        // First throws InvalidOperationException when the group has no default entry.
        var configItem = defaults.First(x => x.SourceGroup == sourceGroup);

        var response = unitConversions.Where(x => x.SourceGroup == sourceGroup).Select(c => c.DestinationUnit).Distinct().ToList();
        
        // Keeps the default unit selectable even when no conversion targets it; e.g. conversions
        // to "kPa" and "psi" for a group that defaults to "bar" yield bar, kPa, psi after sorting.
        if (!response.Contains(configItem.DestinationUnit))
        {
            response.Add(configItem.DestinationUnit);
        }
        
        response = response.OrderBy(x => x).ToList();
        
        return response;
    }
    
    public async Task SetAsync(string vin, string? engine, string? ecuArchitecture, IDictionary<string, string> selection)
    {
        var defaults = await GetDefaultConfigurationAsync(engine, ecuArchitecture);
        var result = new Dictionary<string, LoggerUnitUserConfiguration>();
        foreach (var definition in defaults)
        {
            // An entry without a group cannot be used as a key, so it is skipped.
            if (definition.SourceGroup is null)
            {
                continue;
            }

            // Groups the caller did not choose are saved with their default unit, so the stored
            // set covers every default group that has a name.
            if (selection.ContainsKey(definition.SourceGroup))
            {
                result[definition.SourceGroup] = new LoggerUnitUserConfiguration
                {
                    DestinationUnit = selection[definition.SourceGroup],
                    SourceGroup = definition.SourceGroup
                };
            }
            else
            {
                // If one group has two default units, the later entry in sorted order replaces the
                // earlier one under the same key.
                result[definition.SourceGroup] = definition;    
            }
        }
            
        await _loggerUnitUserRepository.SetMultipleAsync(vin, result);
    }

    public async Task<IReadOnlyList<LoggerUnitUserConfiguration>> GetDefaultAsync(string vin, string? engine, string? ecuArchitecture)
    {
        return await GetDefaultConfigurationAsync(engine, ecuArchitecture);
    }

    public async Task<IReadOnlyList<LoggerUnitUserConfiguration>> GetAsync(string vin, string? engine, string? ecuArchitecture)
    {
        var userConfigs = await _loggerUnitUserRepository.GetAllAsync(vin);
        var defaults = await GetDefaultConfigurationAsync(engine, ecuArchitecture);

        var response = new List<LoggerUnitUserConfiguration>();
        foreach (var definition in defaults)
        {
            // Matched by group only; a group listed twice in the defaults gets the same stored
            // record twice.
            var record = userConfigs.FirstOrDefault(x => x.SourceGroup == definition.SourceGroup);
            if (record != null)
            {
                response.Add(record);
            }
            else
            {
                response.Add(definition);
            }
        }
        return response;
    }
    
    private async Task<List<LoggerUnitUserConfiguration>> GetDefaultConfigurationAsync(string? engine, string? ecuArchitecture)
    {
        // Materialized once so the dynamic repository and the projection below read the same list.
        var definitions = (await _loggerDefinitionTemplateRepository.GetAsync(engine, ecuArchitecture)).ToList();
        var dynamicDefinitions = _dynamicLoggerDefinitionRepository.Create(definitions);

        return definitions
            .Select(x => new { Group = x.Group, Unit = x.Unit })
            .Concat(dynamicDefinitions.Select(x => new { Group = x.Group, Unit = x.Unit }))
            .Where(x => x.Group != ExcludedUnitGroup)
            .DistinctBy(x => new { Group = x.Group, Unit = x.Unit })
            .Select(x => new LoggerUnitUserConfiguration { DestinationUnit = x.Unit, SourceGroup = x.Group })
            .OrderBy(x => x.SourceGroup)
            .ToList();
    }
}
