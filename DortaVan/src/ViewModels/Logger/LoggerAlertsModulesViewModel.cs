using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Ecu.Logger.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization;
using DortaVan.Services;
using DortaVan.ViewModels.Logger.Models;

namespace DortaVan.ViewModels.Logger
{
    /// <summary>
    /// The master and slave tabs of the alerts page: the alerts of each module, added and edited
    /// here and saved together by SubmitAsync.
    /// </summary>
    public class LoggerAlertsModulesViewModel : BaseViewModel
    {
        private readonly IDCANService _dCANService;
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly ILoggerAlertsUserConfigurationService _userConfig;
        private readonly INavigationService _navigationService;
        private ObservableCollection<LoggerAlertsModuleViewModel> _modules;
        private int _selectedModuleIndex;
        private Dictionary<string, Action> _contextOptions = new Dictionary<string, Action>();
        private Car _car;

        public LoggerAlertsModulesViewModel(IDCANService dCANService, ILoggerPreferenceService loggerPreferenceService,
            IDevModeAccessor devModeAccessor, ILoggerAlertsUserConfigurationService userConfig, INavigationService navigationService)
        {
            _dCANService = dCANService;
            _loggerPreferenceService = loggerPreferenceService;
            _devModeAccessor = devModeAccessor;
            _userConfig = userConfig;
            _navigationService = navigationService;
        }

        public ObservableCollection<LoggerAlertsModuleViewModel> Modules
        {
            get => _modules;
            private set => SetProperty(ref _modules, value);
        }

        public int SelectedModuleIndex
        {
            get => _selectedModuleIndex;
            set
            {
                SetProperty(ref _selectedModuleIndex, value);
                InitContextOptions();
            }
        }

        /// <summary>Add an alert, enable or disable all, for the module of the selected tab when it is enabled.</summary>
        public Dictionary<string, Action> ContextOptions
        {
            get => _contextOptions;
            private set => SetProperty(ref _contextOptions, value);
        }

        public async Task OnNavigatedToAsync()
        {
            _car = await _dCANService.GetConnectedCar();
            var config = await _loggerPreferenceService.GetCarConfiguration();
            Modules = new ObservableCollection<LoggerAlertsModuleViewModel>
            {
                await LoggerAlertsModuleViewModel.CreateMasterModuleViewModelAsync(config, _car, _userConfig, _navigationService),
                await LoggerAlertsModuleViewModel.CreateSlaveModuleViewModelAsync(config, _car, _devModeAccessor, _userConfig, _navigationService),
            };
            InitContextOptions();
        }

        public void UpdateAlerts(LoggerAlertItemPageSubmitResult result)
        {
            Modules?.FirstOrDefault(m => m.ModuleId == result.Item.ModuleId)?.UpdateAlerts(result);
        }

        public async Task SubmitAsync()
        {
            if (Modules == null)
                return;
            var alerts = Modules.SelectMany(m => m.Items).Select(i => i.GetFinalConfiguration()).ToList();
            await _userConfig.SetAsync(_car.VIN, alerts);
        }

        private void InitContextOptions()
        {
            var options = new Dictionary<string, Action>();
            var module = Modules != null && SelectedModuleIndex >= 0 && SelectedModuleIndex < Modules.Count ? Modules[SelectedModuleIndex] : null;
            if (module?.IsModuleEnabled == true)
            {
                options[TranslateHelper.TryGetString("LoggerAlertItemPage_Title")] = async () => await module.AddAlertAsync();
                options[TranslateHelper.TryGetString("LoggerAlertsModuleView_Enabled")] = () => module.SetEnabled(true);
                options[TranslateHelper.TryGetString("LoggerAlertsModuleView_Disabled")] = () => module.SetEnabled(false);
            }

            ContextOptions = options;
        }
    }
}
