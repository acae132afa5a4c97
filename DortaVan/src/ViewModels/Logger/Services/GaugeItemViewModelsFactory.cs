using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Flasher.Services.CarLogger.Gauges;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Services;

namespace DortaVan.ViewModels.Logger.Services
{
    /// <summary>
    /// Builds the dashboard's gauges from the logger's definitions, each with the user's display
    /// configuration of that gauge and the car's naming preferences.
    /// </summary>
    public class GaugeItemViewModelsFactory : IGaugeItemViewModelsFactory
    {
        private readonly IGaugeLogDefinitionConfigurationService _configurationService;
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;

        public GaugeItemViewModelsFactory(IGaugeLogDefinitionConfigurationService configurationService, ILoggerPreferenceService loggerPreferenceService,
            INavigationService navigationService, IUserDialogs userDialogs)
        {
            _configurationService = configurationService;
            _loggerPreferenceService = loggerPreferenceService;
            _navigationService = navigationService;
            _userDialogs = userDialogs;
        }

        public async Task<GaugeItemViewModel> CreateAsync(GaugeLogDefinition gaugeDefinition, Action<GaugeItemViewModel> removed)
        {
            return (await CreateAsync(new[] { gaugeDefinition }, removed)).Single();
        }

        public async Task<List<GaugeItemViewModel>> CreateAsync(IReadOnlyList<GaugeLogDefinition> gaugeDefinitions, Action<GaugeItemViewModel> removed)
        {
            var preferences = await _loggerPreferenceService.GetCarConfiguration();
            var items = new List<GaugeItemViewModel>();
            foreach (var definition in gaugeDefinitions)
            {
                var config = await _configurationService.GetAsync(definition.ModuleId, definition.DefinitionCode, definition);
                items.Add(new GaugeItemViewModel(definition, config, preferences.PresentA2lMeasurementName, preferences.DualEcusAvailable,
                    _configurationService, _navigationService, _userDialogs, removed));
            }

            return items;
        }
    }
}
