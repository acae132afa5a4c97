/*
 * Holds the selectable logging parameters of one ECU module and keeps their checked states
 * consistent with each other. The static factories load the stored selection for the StartupCode
 * (master) or MotorolaSecurity (slave) module and decide whether that module is enabled. Defaults
 * swaps the item list for the service's defaults, and RemoveAll unchecks every item. Every item in
 * Items is subscribed to the dependency handler, which reacts to IsChecked changes by updating
 * dependent and required items. CheckedChanged tells listeners that the set of checked items may
 * have changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;
using Xamarin.Forms.Internals;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerParametersModuleViewModel : BaseViewModel
    {
        #region Private Fields

        private readonly ILoggerDefinitionsUserConfigurationService _userConfig;
        private bool _isModuleEnabled;
        private ObservableCollection<LoggerDefinitionUserConfigurationViewModel> _items;

        #endregion

        #region Public Events

        /// <summary>
        /// Raised after Defaults reloads the list, after RemoveAll, and after every IsChecked
        /// change the dependency handler sees.
        /// </summary>
        public event EventHandler CheckedChanged;

        #endregion

        #region Construction

        private LoggerParametersModuleViewModel(
            bool isModuleEnabled,
            ModuleId moduleId,
            IEnumerable<LoggerDefinitionUserConfigurationViewModel> vms,
            ILoggerDefinitionsUserConfigurationService userConfig)
        {
            _userConfig = userConfig;

            Items = new ObservableCollection<LoggerDefinitionUserConfigurationViewModel>(vms);
            IsModuleEnabled = isModuleEnabled;
            ModuleId = moduleId;

            // Items passed here get the dependency handler; items created later by Defaults are
            // subscribed there.
            Items.ForEach(x => x.PropertyChanged += OnLoggerDefinitionUserConfigurationPropertyChanged);
        }

        #endregion

        #region Public Properties

        public ModuleId ModuleId { get; }

        public bool IsModuleEnabled
        {
            get => _isModuleEnabled;
            set => SetProperty(ref _isModuleEnabled, value);
        }

        public ObservableCollection<LoggerDefinitionUserConfigurationViewModel> Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        #endregion

        #region Public Methods

        public async Task Defaults(CarLoggerPreferenceConfiguration loggerPreferenceConfiguration, Car car)
        {
            // For the MotorolaSecurity module, the defaults come from MotorolaSecurity only when
            // the master module is logged, and from StartupCode otherwise. Any other module uses
            // its own id. The module's own id is still passed as the second argument.
            var moduleId = ModuleId == ModuleId.MotorolaSecurity ? (loggerPreferenceConfiguration.ShouldLogMasterModule() ? ModuleId.MotorolaSecurity : ModuleId.StartupCode) : ModuleId;
            var configs = await _userConfig.GetDefaultAsync(moduleId, ModuleId, car.EngineCode, car.EcuArchitecture);
            var vms = configs.Select(x => new LoggerDefinitionUserConfigurationViewModel(x, loggerPreferenceConfiguration.PresentA2lMeasurementName, loggerPreferenceConfiguration.DualEcusAvailable));
            // Old items are unsubscribed before the list is replaced, so the discarded items no
            // longer drive this module's handler or events.
            Items.ForEach(x => x.PropertyChanged -= OnLoggerDefinitionUserConfigurationPropertyChanged);
            Items = new ObservableCollection<LoggerDefinitionUserConfigurationViewModel>(vms);
            Items.ForEach(x => x.PropertyChanged += OnLoggerDefinitionUserConfigurationPropertyChanged);
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveAll()
        {
            // Each uncheck can run the dependency handler and raise CheckedChanged per item before
            // the final raise below.
            foreach (var vm in Items)
                vm.IsChecked = false;
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles IsChecked changes of the items in Items. The sender is always one of those
        /// items, because only they are subscribed.
        /// </summary>
        private void OnLoggerDefinitionUserConfigurationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var currentVm = sender as LoggerDefinitionUserConfigurationViewModel;
            if (e.PropertyName == nameof(currentVm.IsChecked))
            {
                // Re-evaluates each item that lists the changed item in DependendOn. Such an item
                // stays checked only while all of its required items are checked. Example: if B
                // depends on A and A is unchecked, B becomes unchecked.
                foreach (var dependendVm in Items.Where(x => x.DependendOn.Contains(currentVm.DefinitionCode)))
                    dependendVm.IsChecked = Items.Where(x => dependendVm.DependendOn.Contains(x.DefinitionCode)).All(x => x.IsChecked);
                // Checking an item pulls in its prerequisites. Example: checking C with
                // DependendOn [A, B] sets both A and B to checked.
                if (currentVm.IsChecked)
                    foreach (var requiredVm in Items.Where(x => currentVm.DependendOn.Contains(x.DefinitionCode)))
                        requiredVm.IsChecked = true;

                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
        #region Static Methods

        /// <summary>
        /// The master module is enabled only when the preference configuration says to log it. Its
        /// stored selection is loaded per vehicle by VIN, engine code and ECU architecture.
        /// </summary>
        public static async Task<LoggerParametersModuleViewModel> CreateMasterModuleViewModelAsync(
            CarLoggerPreferenceConfiguration config,
            Car car,
            ILoggerDefinitionsUserConfigurationService userConfig)
        {
            var masterEnabled = config.ShouldLogMasterModule();
            
            var masterConfigurations = await userConfig.GetAsync(ModuleId.StartupCode, car.VIN, car.EngineCode, car.EcuArchitecture);
            var masterItems = masterConfigurations.Select(x => new LoggerDefinitionUserConfigurationViewModel(x, config.PresentA2lMeasurementName, config.DualEcusAvailable));

            return new LoggerParametersModuleViewModel(masterEnabled, ModuleId.StartupCode, masterItems, userConfig);
        }

        public static async Task<LoggerParametersModuleViewModel> CreateSlaveModuleViewModelAsync(
            CarLoggerPreferenceConfiguration config,
            Car car,
            IDevModeAccessor devModeAccessor,
            ILoggerDefinitionsUserConfigurationService userConfig)
        {
            // The slave module is enabled either by the normal preference check for this car or by
            // the developer-mode check.
            var slaveEnabled = config.ShouldLogSlaveModule(car) || config.ShouldDevLogSlaveModule(devModeAccessor);
            var slaveConfigurations = await userConfig.GetAsync(ModuleId.MotorolaSecurity, car.VIN, car.EngineCode, car.EcuArchitecture);
            var slaveItems = slaveConfigurations.Select(x => new LoggerDefinitionUserConfigurationViewModel(x, config.PresentA2lMeasurementName, config.DualEcusAvailable));

            return new LoggerParametersModuleViewModel(slaveEnabled, ModuleId.MotorolaSecurity, slaveItems, userConfig);
        }

        #endregion
    }
}
