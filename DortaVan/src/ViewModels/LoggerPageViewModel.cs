/*
 * Runs the logger page. On each arrival it reads the connected car and the saved module
 * preference, picks which DME modules to log, and passes that list to the logger and gauge
 * services. It then builds the gauge tiles and starts the logger service; leaving the page stops
 * it. Live readings come in through the gauge service's event and go to the tile with the same id
 * and module on the main thread. Commands toggle file logging, auto-start and dev logging, or open
 * option pages. Returning from the gauge chooser swaps two tiles and writes the new order to a
 * per-car logger.json.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using static DiagProtocolInterface.DiagProtocolBase;
using DortaVan.Files;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Gauges;
using DortaVan.Flasher.Services.LoggerPreferences;
using DortaVan.Flasher.Services.User;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Forms;
using static DortaVan.Flasher.Services.CarLogger.LoggerSettings;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Mirrors logger state for the page. AdjustIfLoggingDualEcusAsync sets at most one of the
    /// three IsLogging*Module flags true, and only on a dual-ECU car.
    /// </summary>
    public class LoggerPageViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IAppContext _appContext;
        private readonly ILoggerService _flasherLoggerService;
        private readonly IGaugesService _gaugesService;
        private readonly IDevModeService _devModeService;
        private readonly ILoggerFileService _loggerFileService;
        private readonly IUserDialogs _userDialogs;
        private readonly IDCANService _dCANService;
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private ObservableCollection<GaugeItemViewModel> _gaugeItems;
        private bool _isLogging;
        private bool _isLoggingBothModules;
        private bool _isLoggingMasterModule;
        private bool _isLoggingSlaveModule;
        private bool _hasDualEcus;
        private bool _isDevLogging;
        /// <summary>
        /// The modules being logged. It is rebuilt on every arrival and drives the data-settings
        /// loop and the gauge-file reload check.
        /// </summary>
        private List<ModuleIds> _moduleIds;
        private DortaVan.Flasher.Services.Models.Car _connectedCar;

        public DortaVan.Flasher.Services.Models.Car ConnectedCar
        {
            get => _connectedCar;
            private set => SetProperty(ref _connectedCar, value);
        }

        /// <summary>
        /// FOR DEV PURPOSE ONLY!
        /// When real access to a dual ECU car is unavailable,
        /// you can generated fake responses for the second Module.
        /// Use this to set if you want this to happen.
        /// </summary>
        private bool FakeDualEcuLogging = false;

        public List<ModuleIds> ModuleIds
        {
            get => _moduleIds;
            set => SetProperty(ref _moduleIds, value);
        }

        public bool IsDevLogging
        {
            get => _isDevLogging;
            set => SetProperty(ref _isDevLogging, value);
        }

        public ObservableCollection<GaugeItemViewModel> GaugeItems
        {
            get => _gaugeItems;
            private set => SetProperty(ref _gaugeItems, value);
        }

        public bool IsLogging
        {
            get => _isLogging;
            set => SetProperty(ref _isLogging, value);
        }

        public bool HasDualEcus
        {
            get => _hasDualEcus;
            set => SetProperty(ref _hasDualEcus, value);
        }

        public bool IsLoggingBothModules
        {
            get => _isLoggingBothModules;
            set => SetProperty(ref _isLoggingBothModules, value);
        }

        public bool IsLoggingMasterModule
        {
            get => _isLoggingMasterModule;
            set => SetProperty(ref _isLoggingMasterModule, value);
        }

        public bool IsLoggingSlaveModule
        {
            get => _isLoggingSlaveModule;
            set => SetProperty(ref _isLoggingSlaveModule, value);
        }

        /// <summary>
        /// Has no backing field, so it reads and writes the service directly and raises the change
        /// notification itself. The service's own change event, wired in the constructor, raises
        /// the same notification for changes made elsewhere.
        /// </summary>
        public bool IsAutoStartEnabled
        {
            get => _flasherLoggerService.IsAutoStartEnabled;
            set
            {
                _flasherLoggerService.IsAutoStartEnabled = value;
                OnPropertyChanged(nameof(IsAutoStartEnabled));
            }
        }

        public ICommand GoToDataSettingCommand { get; }
        public ICommand GoToLogFilesCommand { get; }
        public ICommand StartCommand { get; }
        public ICommand StopCommand { get; }
        public ICommand ToggleAutoStartCommand { get; }
        public ICommand ToggleDevLoggingCommand { get; }

        public LoggerPageViewModel(
            ILoggerService flasherLoggerService,
            IGaugesService gaugesService,
            INavigationService navigationService,
            IDirectoryPathFactory directoryPathFactory,
            IAppContext appContext,
            IDevModeService devModeService,
            ILoggerFileService loggerFileService,
            IUserDialogs userDialogs,
            IDCANService dCANService,
            ILoggerPreferenceService loggerPreferenceService
        )
        {
            _flasherLoggerService                   = flasherLoggerService;
            _gaugesService                          = gaugesService;
            _navigationService                      = navigationService;
            _directoryPathFactory                   = directoryPathFactory;
            _appContext                             = appContext;
            _devModeService                         = devModeService;
            _loggerFileService                      = loggerFileService;
            _userDialogs                            = userDialogs;
            // Assigned to the field rather than the property, so no change notification fires
            // during construction.
            _isDevLogging                           = _devModeService.IsDevLogging();
            _dCANService = dCANService;
            _loggerPreferenceService = loggerPreferenceService;
            GoToDataSettingCommand                  = new Command(GoToDataSetting);
            GoToLogFilesCommand                     = new Command(GoToLogFiles);
            StartCommand                            = new Command(Start);
            StopCommand                             = new Command(Stop);
            ToggleAutoStartCommand                  = new Command(ToggleAutoStart);
            ToggleDevLoggingCommand                 = new Command(ToggleDevLogging);
            _gaugesService.GaugeValueChanged        += OnGaugeValueChanged;
            // Keeps IsLogging in step with the service when the service changes logging state
            // outside this page's commands.
            _flasherLoggerService.IsLoggingChanged  += (src, val) => IsLogging = val;
            _flasherLoggerService.IsAutoStartEnabledChanged += (src, val) => OnPropertyChanged(nameof(IsAutoStartEnabled));
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // Must run first. It sets ConnectedCar and ModuleIds and initialises the gauge
            // services, and the tile building and layout saving below read all three.
            await AdjustIfLoggingDualEcusAsync();
            await _flasherLoggerService.GetLoggerUnitsFromCache();
            // A result from the gauge chooser only swaps the existing tiles. Any other arrival
            // rebuilds the tiles from scratch and restarts a running logger.
            if (previousPage == PageType.ChooseGaugeItemOptions)
                ReorganizeGaugeItems(arg as ChooseGaugeItemOptionResult);
            else
                await OnLoggerOptionsChangedAsync();
            IsLogging = _flasherLoggerService.IsLogging;
            // Start all the time we switch to logger page.
            await _flasherLoggerService.StartAsync();
            await base.OnNavigatedToAsync(previousPage, arg);
        }

        /// <summary>
        /// Adjust based if user selected: Dual Ecu Unit Logging  
        /// </summary>
        private async Task AdjustIfLoggingDualEcusAsync()
        {
            // A connected car is required here, because DualEcus and VIN are read from it without
            // a check.
            ConnectedCar = await _dCANService.GetConnectedCar();
            ModuleLoggingPreferenceType loggingPreferenceType = (await _loggerPreferenceService.GetConfiguration()).ModuleLoggingPreference;
            if (ConnectedCar.DualEcus || FakeDualEcuLogging)
            {
                // Supporting Dual Ecu.
                HasDualEcus = true;
                // All three flags are cleared before one is chosen, so a choice from an earlier
                // visit cannot stay set. For example, the preference All gives [DME_MASTER,
                // DME_SLAVE] with only IsLoggingBothModules true.
                IsLoggingBothModules = false;
                IsLoggingMasterModule = false;
                IsLoggingSlaveModule = false;
                // DME_MASTER is the master and DME_SLAVE is the slave. Any preference other than All or
                // Slave falls back to master-only.
                if (loggingPreferenceType == ModuleLoggingPreferenceType.All)
                {
                    IsLoggingBothModules = true;
                    ModuleIds = new List<ModuleIds> { DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE };
                }
                else if(loggingPreferenceType == ModuleLoggingPreferenceType.Slave)
                {
                    IsLoggingSlaveModule = true;
                    ModuleIds = new List<ModuleIds> { DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE };
                }
                else
                {
                    IsLoggingMasterModule = true;
                    ModuleIds = new List<ModuleIds> { DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER };
                }
            }
            else
            {
                // Not dual ecu.
                ModuleIds = new List<ModuleIds> { DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER };
            }
            // Both services get the same module set. The gauge services also get the VIN to look
            // up that car's gauges.
            _flasherLoggerService.ModuleIds = ModuleIds;
            _gaugesService.InitializeGaugeServices(ModuleIds, ConnectedCar.VIN);
        }

        public override async Task OnNavigatedFromAsync(PageType nextPage)
        {
            // Stopping on exit keeps the logger service running only while this page is shown.
            await _flasherLoggerService.StopAsync();
            await base.OnNavigatedFromAsync(nextPage);
        }

        /// <summary>
        /// Rebuilds the tiles. If logging is active it stops and then starts the service; otherwise
        /// the service is left untouched.
        /// </summary>
        private async Task OnLoggerOptionsChangedAsync()
        {
            InitGaugeItems();
            if (_flasherLoggerService.IsLogging)
            {
                await _flasherLoggerService.StopAsync();
                await _flasherLoggerService.StartAsync();
            }
        }

        private void ToggleAutoStart(object obj) => IsAutoStartEnabled = !IsAutoStartEnabled;

        /// <summary>
        /// Stops the whole logger service, not just file output, then reads back the service's
        /// actual state.
        /// </summary>
        private async void Stop()
        {
            await _flasherLoggerService.StopAsync();
            IsLogging = _flasherLoggerService.IsLogging;
        }

        /// <summary>
        /// Works as a toggle: while logging, it stops writing to file, otherwise it starts.
        /// IsLogging is then read back from the service instead of being flipped locally.
        /// </summary>
        private async void Start()
        {
            if (_flasherLoggerService.IsLogging)
                await _flasherLoggerService.StopLogToFileAsync();
            else
                await _flasherLoggerService.StartLogToFileAsync();
            IsLogging = _flasherLoggerService.IsLogging;
        }

        private async void GoToLogFiles()
        {
            // Log files are listed per car VIN and handed to the files page as its navigation
            // argument.
            var logFileNames = await _loggerFileService.GetLogFileNamesAsync(ConnectedCar.VIN);
            await _navigationService.NavigateAsync(PageType.LoggerFiles, logFileNames);
        }

        private async void GoToDataSetting()
        {
            var currentCustomOptions = new List<string>();
            var firstRun = false;
            var passes = 0;
            // Loops until at least one module reports a current option, for at most two passes.
            // The first pass asks with firstRun false; if every module returns nothing, the next
            // pass asks again with firstRun true. If the options stay empty, the page opens with
            // nothing checked.
            while (currentCustomOptions.Count() < 1 && passes++ < 2)
            {
                currentCustomOptions = new List<string>();
                foreach (ModuleIds moduleId in ModuleIds)
                {
                    currentCustomOptions = currentCustomOptions.Concat(_flasherLoggerService.GetCurrentCustomOptions(ConnectedCar.VIN, moduleId, firstRun)).ToList();
                }
                firstRun = currentCustomOptions.Count() < 1;
            }
            // Each available option becomes a checkbox item. It is checked when its label exactly
            // matches a current option from any logged module.
            var itemViewModels = _flasherLoggerService.GetAvailableCustomOptions(ConnectedCar.VIN)
                .Select(s =>
                    new OptionalItemViewModel(s.Label)
                    {
                        IsChecked = currentCustomOptions.Contains(s.Label)
                    }
                );
            await _navigationService.NavigateAsync(PageType.LoggerOptions, itemViewModels);
        }

        private void InitGaugeItems()
        {
            // A snapshot of the latest readings, so rebuilt tiles show the last known values and
            // not blanks.
            var gaugeValues = _gaugesService.GetCurrentGaugeValues();

            // The set of definitions depends on HasDualEcus. Each definition's position in the
            // sequence is passed as the tile's first constructor argument.
            var items = _gaugesService.GetGaugeDefinitions(ConnectedCar.VIN, HasDualEcus).Select((gd,
                idx) =>
            {
                // Matching on both Id and ModuleId keeps master and slave readings of the same
                // gauge apart. A gauge with no reading yet gets an empty value carrying only its
                // Id and ModuleId.
                var g = gaugeValues.FirstOrDefault(d => (d.Id == gd.Id) && (d.ModuleId == gd.ModuleId)) ??
                        new GaugeValue { Id = gd.Id, ModuleId = gd.ModuleId };
                var col = new GaugeItemViewModel(idx, gd, g, _flasherLoggerService);
                col.GaugeChangePrompt += OnGaugeChangePrompt;

                return col;
            });
            // The Select is lazy. It is enumerated once here, so each tile is created and
            // subscribed to GaugeChangePrompt once per rebuild.
            GaugeItems = new ObservableCollection<GaugeItemViewModel>(items);
        }

        private void ReorganizeGaugeItems(ChooseGaugeItemOptionResult result)
        {
            if (result == null) return;
            // Both indexes must match an existing tile's DisplayOrder, because First throws if
            // either has no match.
            var itemToReplace = _gaugeItems.First(s => s.DisplayOrder == result.GaugeItemIndexToReplace);
            var selectedItem = _gaugeItems.First(s => s.DisplayOrder == result.SourceGaugeItemIndex);
            var replacedDisplayOrder = itemToReplace.DisplayOrder;
            var selectedDisplayOrder = selectedItem.DisplayOrder;
            // Each tile gets the other's display order, and the chosen tile is highlighted. For
            // example, with replace 2 and source 5, the tile at 2 gets 5 and the tile at 5 gets 2.
            itemToReplace.Update(selectedDisplayOrder);
            selectedItem.Update(replacedDisplayOrder, highlight: true);
            // Settings are read from the per-car file, with the shared file in public storage also
            // given to the loader, and are always written back to the per-car path.
            string customLoggerFile = Path.Combine(_directoryPathFactory.GetCarLoggerPath(ConnectedCar.VIN), "logger.json");
            string defaultLoggerFile = Path.Combine(_directoryPathFactory.GetPublicStoragePath(), "logger.json");

            var loggerSettings = LoadFromFile(customLoggerFile, defaultLoggerFile, HasDualEcus, false);
            // If no saved gauge belongs to the modules being logged, the settings are loaded again
            // with different flags so the saved layout matches the current module set. Example: a
            // file saved for one ECU holds no DME_SLAVE gauges, so switching to slave-only logging
            // triggers the reload.
            if (loggerSettings.EcuGauges.Where(g => ModuleIds.Contains(g.ModuleId)).Count() < 1)
                loggerSettings = LoadFromFile(customLoggerFile, defaultLoggerFile, true, HasDualEcus);

            // The saved gauge list is replaced by the current tiles sorted by DisplayOrder, so the
            // file records the swapped on-screen order. The other loaded settings are written back
            // as they were read.
            loggerSettings.EcuGauges = GaugeItems.OrderBy(x => x.DisplayOrder).Select(g => new EcuDependentGauge
            {
                ModuleId = g.ModuleId,
                GaugeType = g.Id
            }).ToList();
            SaveToFile(customLoggerFile, loggerSettings);
        }

        private async void OnGaugeChangePrompt(object sender, int e)
        {
            // e is the index the tile raised. The chooser also gets a map from every tile's
            // DisplayOrder to its Title, which ToDictionary builds only when display orders are
            // unique.
            await _navigationService.NavigateAsync(PageType.ChooseGaugeItemOptions,
                new ChooseGaugeItemOptionsNavigationArgs(e, _gaugeItems.ToDictionary(s => s.DisplayOrder, s => s.Title)));
        }

        private void OnGaugeValueChanged(object sender, GaugeValue e)
        {
            // GaugeItems can still be null before the first build, and readings for gauges without
            // a tile are dropped. The update is sent to the main thread because it changes bound
            // UI state.
            var gaugeItemViewModel = GaugeItems?.FirstOrDefault(s => s.Id == e.Id && s.ModuleId == e.ModuleId);
            if (gaugeItemViewModel == null) return;
            Device.BeginInvokeOnMainThread(() => { gaugeItemViewModel.Update(e); });
        }

        /// <summary>
        /// Toggle for Development Logging mode.
        /// This will flip between dev-logging to real-logging for the car.
        /// </summary>
        private async void ToggleDevLogging()
        {
            // Only a developer can flip the setting. For anyone else, dev logging is forced off
            // and a refusal is shown.
            if (_appContext.IsDeveloper())
            {
                // Reads the stored setting, not the bound property, so the toggle starts from the
                // service's current value.
                bool preValue = _devModeService.IsDevLogging();
                _devModeService.SetDevLogging(!preValue);
                IsDevLogging = !preValue;
            }
            else
            {
                _devModeService.SetDevLogging(false);
                IsDevLogging = false;
            }
            if (_appContext.IsDeveloper())
            {
                if (_devModeService.IsDevLogging())
                {
                    await _userDialogs.AlertAsync("Double Tapping 'Status' activated Dev-Logging. Fake values are now being logged.");
                }
                else
                {
                    await _userDialogs.AlertAsync("Double Tapping 'Status' deactivated Dev-Logging. Real ECU values are being logged.");
                }
            }
            else
            {
                await _userDialogs.AlertAsync("You are not a developer!");
            }
        }
    }
}
