using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;

namespace DortaVan.ViewModels.Logger
{
    /// <summary>
    /// The master and slave tabs of the logger parameters page: which measurements each module
    /// logs, under the draft preferences the page hands over (LoggerPreferenceConfiguration).
    /// </summary>
    public class LoggerParametersModulesViewModel : BaseViewModel
    {
        private readonly IDCANService _dCANService;
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly ILoggerDefinitionsUserConfigurationService _userConfig;
        private readonly IUserDialogs _userDialogs;
        private ObservableCollection<LoggerParametersModuleViewModel> _modules;
        private int _selectedModuleIndex;
        private Car _car;

        public LoggerParametersModulesViewModel(IDCANService dCANService, IDevModeAccessor devModeAccessor,
            ILoggerDefinitionsUserConfigurationService userConfig, IUserDialogs userDialogs)
        {
            _dCANService = dCANService;
            _devModeAccessor = devModeAccessor;
            _userConfig = userConfig;
            _userDialogs = userDialogs;
        }

        public CarLoggerPreferenceConfiguration LoggerPreferenceConfiguration { get; set; }

        public ObservableCollection<LoggerParametersModuleViewModel> Modules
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
                OnPropertyChanged(nameof(SelectedModule));
            }
        }

        public LoggerParametersModuleViewModel SelectedModule =>
            Modules != null && SelectedModuleIndex >= 0 && SelectedModuleIndex < Modules.Count ? Modules[SelectedModuleIndex] : null;

        public async Task OnNavigatedToAsync()
        {
            _car = await _dCANService.GetConnectedCar();
            var master = await LoggerParametersModuleViewModel.CreateMasterModuleViewModelAsync(LoggerPreferenceConfiguration, _car, _userConfig);
            var slave = await LoggerParametersModuleViewModel.CreateSlaveModuleViewModelAsync(LoggerPreferenceConfiguration, _car, _devModeAccessor, _userConfig);
            master.CheckedChanged += OnCheckedChanged;
            slave.CheckedChanged += OnCheckedChanged;
            Modules = new ObservableCollection<LoggerParametersModuleViewModel> { master, slave };
            OnPropertyChanged(nameof(SelectedModule));
        }

        public async Task Defaults()
        {
            if (SelectedModule?.IsModuleEnabled == true)
                await SelectedModule.Defaults(LoggerPreferenceConfiguration, _car);
        }

        public void RemoveAll()
        {
            SelectedModule?.RemoveAll();
        }

        public void UpdateModulesEnabledState()
        {
            if (Modules == null)
                return;
            Modules[0].IsModuleEnabled = LoggerPreferenceConfiguration.ShouldLogMasterModule();
            Modules[1].IsModuleEnabled = LoggerPreferenceConfiguration.ShouldLogSlaveModule(_car)
                                         || LoggerPreferenceConfiguration.ShouldDevLogSlaveModule(_devModeAccessor);
        }

        public void UpdateGaugeNames()
        {
            foreach (var item in Modules?.SelectMany(m => m.Items) ?? Enumerable.Empty<LoggerDefinitionUserConfigurationViewModel>())
                item.UpdateGaugeName(LoggerPreferenceConfiguration.PresentA2lMeasurementName, LoggerPreferenceConfiguration.DualEcusAvailable);
        }

        /// <summary>
        /// Saves the choice of every module; refused (false) while an enabled module has nothing marked.
        /// </summary>
        public async Task<bool> SubmitAsync()
        {
            UpdateModulesEnabledState();
            if (Modules == null)
                return false;
            if (Modules.Any(m => m.IsModuleEnabled && !m.Items.Any(i => i.IsChecked)))
            {
                await _userDialogs.AlertAsync(AppResources.Logger_NoMarkedParameters, null, AppResources.Ok);
                return false;
            }

            var selection = Modules.ToDictionary(m => m.ModuleId, m => m.Items.ToDictionary(i => i.DefinitionCode, i => i.IsChecked));
            await _userConfig.SetAsync(_car.VIN, _car.EngineCode, _car.EcuArchitecture, selection);
            return true;
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(LoggerDefinitionUserConfigurationViewModel.IsChecked));
        }
    }
}
