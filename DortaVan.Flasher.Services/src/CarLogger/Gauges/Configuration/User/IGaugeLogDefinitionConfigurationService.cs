/*
 * Contract for reading and saving per-user gauge display settings, keyed by module id and
 * definition code. Reads return the defaults, all saved configs, or logger definition records
 * joined with their display records and module. Writes take a whole list of configs, a set of
 * single fields, or one config together with a dictionary of shapes keyed by module and definition
 * code.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User {
    public interface IGaugeLogDefinitionConfigurationService {
        Task<IEnumerable<GaugeUserInterfaceConfig>> GetDefaultsAsync();

        Task<IEnumerable<GaugeUserInterfaceConfig>> GetAllAsync();

        Task<IReadOnlyList<(LoggerDefinitionRecord LoggerDefinition, LoggerDefinitionDisplayRecord LoggerDefinitionDisplay, Ecu.Client.Connection.Contract.ModuleId ModuleId)>> GetCompleteAllAsync();

        Task<GaugeUserInterfaceConfig> GetAsync(Ecu.Client.Connection.Contract.ModuleId moduleId, string definitionCode, GaugeLogDefinition definition);

        Task SetAsync(IEnumerable<GaugeUserInterfaceConfig> configs);

        Task SetAsync(Ecu.Client.Connection.Contract.ModuleId moduleId, string definitionCode, Storage.GaugeLogShape shape, Storage.GaugePresentationType presentationType, bool visible);

        Task SetAsync(GaugeUserInterfaceConfig config, Dictionary<(Ecu.Client.Connection.Contract.ModuleId, string), Storage.GaugeLogShape> brothers);
    }
}
