/*
 * Holds the alert list and enabled flag for one engine module, built by one of two async factories
 * that load the car's saved alert definitions by VIN and keep those whose ModuleId is
 * EngineInjection1 (master) or EngineInjection2 (slave). Each kept definition becomes an item view
 * model. The navigation service and preference configuration captured at construction are reused
 * later. AddAlertAsync opens the alert item page for this module, and UpdateAlerts takes that
 * page's result back, either adding a new item or refreshing an existing one. SetEnabled pushes a
 * single enabled state onto every item.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.Models;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels.Logger.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerAlertsModuleViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly CarLoggerPreferenceConfiguration _loggerPreferenceConfig;
        private bool _isModuleEnabled;
        private ObservableCollection<LoggerAlertDefinitionConfigurationViewModel> _items;

        public ModuleId ModuleId { get; }

        public bool IsModuleEnabled
        {
            get { return _isModuleEnabled; }
            set { SetProperty(ref _isModuleEnabled, value); }
        }

        public ObservableCollection<LoggerAlertDefinitionConfigurationViewModel> Items
        {
            get { return _items; }
            private set { SetProperty(ref _items, value); }
        }

        /// <summary>
        /// Private, so instances come only from the two factories below, which pick the module and
        /// its enabled state.
        /// </summary>
        private LoggerAlertsModuleViewModel(bool isModuleEnabled, ModuleId moduleId, IEnumerable<LoggerAlertDefinitionConfigurationViewModel> vms, INavigationService navigationService, CarLoggerPreferenceConfiguration loggerPreferenceConfig)
        {
            Items = new ObservableCollection<LoggerAlertDefinitionConfigurationViewModel>(vms);
            IsModuleEnabled = isModuleEnabled;
            ModuleId = moduleId;
            _navigationService = navigationService;
            _loggerPreferenceConfig = loggerPreferenceConfig;
        }

        public static async Task<LoggerAlertsModuleViewModel> CreateMasterModuleViewModelAsync(CarLoggerPreferenceConfiguration config, Car car, ILoggerAlertsUserConfigurationService userConfig, INavigationService navigationService)
        {
            // The master module's enabled state depends only on ShouldLogMasterModule.
            var masterEnabled = config.ShouldLogMasterModule();
            // Where and Select are deferred, so the item view models are built only when the
            // constructor copies vms into Items.
            var vms = (await userConfig.GetAsync(car.VIN)).ToList()
                .Where(x => x.ModuleId == ModuleId.EngineInjection1)
                .Select(x => new LoggerAlertDefinitionConfigurationViewModel(navigationService, x, config.PresentA2lMeasurementName, config.DualEcusAvailable));

            return new LoggerAlertsModuleViewModel(masterEnabled, ModuleId.EngineInjection1, vms, navigationService, config);
        }

        public static async Task<LoggerAlertsModuleViewModel> CreateSlaveModuleViewModelAsync(CarLoggerPreferenceConfiguration config, Car car, Flasher.Services.DevMode.IDevModeAccessor devModeAccessor, ILoggerAlertsUserConfigurationService userConfig, INavigationService navigationService)
        {
            // The slave module is enabled if either the normal rule for this car or the dev-mode
            // rule allows logging it.
            bool slaveEnabled = config.ShouldLogSlaveModule(car) || config.ShouldDevLogSlaveModule(devModeAccessor);

            var vms = (await userConfig.GetAsync(car.VIN)).ToList()
                .Where(x => x.ModuleId == ModuleId.EngineInjection2)
                .Select(x => new LoggerAlertDefinitionConfigurationViewModel(navigationService, x, config.PresentA2lMeasurementName, config.DualEcusAvailable));

            return new LoggerAlertsModuleViewModel(slaveEnabled, ModuleId.EngineInjection2, vms, navigationService, config);
        }
        
        public async Task AddAlertAsync()
        {

            // The arguments carry only ModuleId. The page's result comes back through the page
            // view model's OnNavigatedToAsync into UpdateAlerts.
            var args = LoggerAlertItemPageNavigationArgs.New(ModuleId);
            await _navigationService.NavigateAsync(PageType.LoggerAlertItem, args);
        }

        public void SetEnabled(bool state)
        {
            // Changes each item's Enabled but leaves IsModuleEnabled as it is. With an empty Items
            // this does nothing.
            Items.ForEach(x => x.Enabled = state);
        }

        public void UpdateAlerts(LoggerAlertItemPageSubmitResult result)
        {
            if(result.IsNew)
            {
                var vm = new LoggerAlertDefinitionConfigurationViewModel(_navigationService, result.Item, _loggerPreferenceConfig.PresentA2lMeasurementName, _loggerPreferenceConfig.DualEcusAvailable);
                // Index 0 puts the newly created alert at the top of the list.
                Items.Insert(0, vm);
            }
            else
            {
                // Existing items are matched by CorrelationId, and the first match wins. When
                // nothing matches, vm is null and the result is dropped.
                var vm = Items.FirstOrDefault(x => x.CorrelationId == result.CorrelationId);
                vm?.Update(result.Item);
            }
        }
    }
}
