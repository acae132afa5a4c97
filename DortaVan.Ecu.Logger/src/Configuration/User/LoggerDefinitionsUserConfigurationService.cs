/*
 * Builds the per-module lists of logger definitions a user can select for a vehicle, merging
 * engine/architecture templates with dynamic definitions derived from them. Each public method
 * loads the templates first and passes them to the dynamic repository, so the dynamic entries come
 * from the same template list. GetAsync lays stored user choices, matched by module and definition
 * code, over generated defaults. SetAsync rebuilds the defaults for every module in the selection,
 * applies the choices and saves them per VIN in one call.
 */
using DortaVan.Cache;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.Ecu.Logger.Configuration.User;

public class LoggerDefinitionsUserConfigurationService(IRepository<LoggerDefinitionUserConfiguration> loggerDefinitionUserRepository,
    ILoggerDefinitionTemplateRepository loggerDefinitionTemplateRepository,
    IDynamicLoggerDefinitionRepository dynamicLoggerDefinitionRepository) : ILoggerDefinitionsUserConfigurationService
{
    private readonly IRepository<LoggerDefinitionUserConfiguration> _loggerDefinitionUserRepository = loggerDefinitionUserRepository;
    private readonly ILoggerDefinitionTemplateRepository _loggerDefinitionTemplateRepository = loggerDefinitionTemplateRepository;
    private readonly IDynamicLoggerDefinitionRepository _dynamicLoggerDefinitionRepository = dynamicLoggerDefinitionRepository;

    /// <summary>
    /// Template entries take their initial selection from the source module but are stored under
    /// the destination module; dynamic entries use only the destination. The merged list is sorted
    /// by Name.
    /// </summary>
    public async Task<IReadOnlyList<LoggerDefinitionUserConfiguration>> GetDefaultAsync(ModuleId sourceModuleId, ModuleId destinationModuleId, string engine, string? ecuArchitecture)
    {
        var definitions = await _loggerDefinitionTemplateRepository.GetAsync(engine, ecuArchitecture);
        var dynamicDefinitions = _dynamicLoggerDefinitionRepository.Create(definitions);
        return definitions.Select(x => CreateUserConfigByTemplate(sourceModuleId, destinationModuleId, x))
                          .Concat(dynamicDefinitions.Select(x => CreateUserConfigByTemplate(destinationModuleId, x)))
                          .OrderBy(x => x.Name)
                          .ToList();
    }

    public async Task<IReadOnlyList<LoggerDefinitionUserConfiguration>> GetAsync(ModuleId moduleId, string vin, string engine, string? ecuArchitecture)
    {
        var definitions = await _loggerDefinitionTemplateRepository.GetAsync(engine, ecuArchitecture);
        var dynamicDefinitions = _dynamicLoggerDefinitionRepository.Create(definitions);
        var userConfiguredDefinitions = await _loggerDefinitionUserRepository.GetAllAsync(vin);

        var response = new List<LoggerDefinitionUserConfiguration>();
        foreach (var definition in definitions)
        {
            // A stored entry is used only when both module and code match; if several match, the
            // first one wins.
            var userConfig = userConfiguredDefinitions.FirstOrDefault(x => x.ModuleId == moduleId && x.DefinitionCode == definition.Code);
            if (userConfig != null)
            {
                response.Add(userConfig);
            }
            else
            {
                // Source and destination are the same here, so the slave-specific initial
                // selection applies only when moduleId is Slave.
                response.Add(CreateUserConfigByTemplate(moduleId, moduleId, definition));
            }
        }
        
        foreach (var definition in dynamicDefinitions)
        {
            var userConfig = userConfiguredDefinitions.FirstOrDefault(x => x.ModuleId == moduleId && x.DefinitionCode == definition.Code);
            if (userConfig != null)
            {
                response.Add(userConfig);
            }
            else
            {
                // Dynamic definitions that have no saved choice come back selected.
                response.Add(CreateUserConfigByTemplate(moduleId, definition));
            }
        }
        
        return response.OrderBy(x => x.Name).ToList();
    }

    public async Task SetAsync(string vin, string engine, string? ecuArchitecture, IReadOnlyDictionary<ModuleId, Dictionary<string, bool>> selection)
    {
        var definitions = await _loggerDefinitionTemplateRepository.GetAsync(engine, ecuArchitecture);
        var dynamicDefinitions = _dynamicLoggerDefinitionRepository.Create(definitions);
        // Keys join module and code, so each module gets its own entry for each definition.
        var result = new Dictionary<string, LoggerDefinitionUserConfiguration>();

        foreach (var definition in definitions)
        {
            foreach (var module in selection)
            {
                var userSelected = CreateUserConfigByTemplate(module.Key, module.Key, definition);
                // Codes missing from a module's dictionary keep the template's initial selection
                // instead of being cleared.
                if (module.Value.ContainsKey(definition.Code))
                {
                    userSelected.Selected = module.Value[definition.Code];
                }
                // The key is the module's string form followed by the code. A dynamic definition
                // with the same code as a template overwrites that entry in the loop below.
                result[$"{module.Key}{definition.Code}"] = userSelected;
            }
        }
        
        foreach (var definition in dynamicDefinitions)
        {
            foreach (var module in selection)
            {
                var userSelected = CreateUserConfigByTemplate(module.Key, definition);
                if (module.Value.ContainsKey(definition.Code))
                {
                    userSelected.Selected = module.Value[definition.Code];
                }
                result[$"{module.Key}{definition.Code}"] = userSelected;
            }
        }

        // Only modules present in selection are included in the saved set.
        await _loggerDefinitionUserRepository.SetMultipleAsync(vin, result);
    }

    /// <summary>
    /// Example: a Slave source with SlaveInitiallySelected true and InitiallySelected false gives
    /// Selected true; any other source gives false.
    /// </summary>
    private static LoggerDefinitionUserConfiguration CreateUserConfigByTemplate(ModuleId sourceModuleId, ModuleId destinationModuleId, LoggerDefinitionRecord definition) => 
        new()
        {
            ModuleId = destinationModuleId,
            A2lMeasurementName = definition.A2lMeasurementName,
            Name = definition.Name,
            DefinitionCode = definition.Code,
            Selected = sourceModuleId == ModuleId.Slave ? definition.SlaveInitiallySelected : definition.InitiallySelected
        };
    
    /// <summary>
    /// Dynamic definitions always start selected and copy DependentOn into DependendOn.
    /// </summary>
    private static LoggerDefinitionUserConfiguration CreateUserConfigByTemplate(ModuleId destinationModuleId, DynamicLoggerDefinitionRecord definition) => 
        new()
        {
            ModuleId = destinationModuleId,
            A2lMeasurementName = definition.A2lMeasurementName,
            Name = definition.Name,
            DefinitionCode = definition.Code,
            Selected = true,
            DependendOn = definition.DependentOn
        };
}
