/*
 * Keeps a dashboard of gauge view models in step with the logger service. When gauge definitions
 * arrive, the factory builds one view model per definition; each is indexed by module and
 * definition code in a concurrent cache, and the set is then published as GaugeItems on the main
 * thread. Incoming measurements reach visible gauges through that cache. Coming back from logger
 * settings pages merges, updates or replaces gauges, and layout changes are written back to the
 * gauge configuration service. The context menu dictionary is rebuilt after most state changes, so
 * its entries follow the lock state, logging state and gauge visibility.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Gauges;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Localization.Resources;

using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels.Logger.Models;
using DortaVan.ViewModels.Logger.Services;
using DortaVan.Views.Logger.Services;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerGaugesDashboardViewModel : BaseViewModel
    {
        private readonly ILoggerService _loggerService;
        private readonly IGaugeItemViewModelsFactory _gaugeItemViewModelsFactory;

        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private readonly IGaugeLogDefinitionConfigurationService _gaugeLogDefinitionConfigurationService;

        private readonly IUserDialogs _userDialogs;

        private readonly INavigationService _navigationService;
        private readonly StatusBarViewModel _statusBarViewModel;

        private readonly GaugeViewLayoutPositioner _positioner;

        private ObservableCollection<GaugeItemViewModel> _gaugeItems;
        private Dictionary<string, System.Action> _contextOptions;

        public ObservableCollection<GaugeItemViewModel> GaugeItems
        {
            get => _gaugeItems;
            private set => SetProperty(ref _gaugeItems, value);
        }

        public Dictionary<string, System.Action> ContextOptions
        {
            get => _contextOptions;
            private set => SetProperty(ref _contextOptions, value);
        }

        public ICommand GaugeItemsAutoAdjustedCommand { get; }

        /// <summary>
        /// Maps (module, definition code) to the gauge shown for it and must mirror GaugeItems,
        /// because OnGaugeMeasured finds its targets only here. The concurrent dictionary lets
        /// measurement lookups run while the other handlers clear or rewrite entries.
        /// </summary>
        private readonly ConcurrentDictionary<(ModuleId modId, string defCode), GaugeItemViewModel> _referencesCache = new ConcurrentDictionary<(ModuleId modId, string defCode), GaugeItemViewModel>();

        public LoggerGaugesDashboardViewModel(ILoggerService loggerService, IGaugeItemViewModelsFactory gaugeItemViewModelsFactory, ILoggerPreferenceService loggerPreferenceService, IGaugeLogDefinitionConfigurationService gaugeLogDefinitionConfigurationService, IUserDialogs userDialogs, INavigationService navigationService, StatusBarViewModel statusBarViewModel)
        {
            _loggerService = loggerService;
            _gaugeItemViewModelsFactory = gaugeItemViewModelsFactory;
            _loggerPreferenceService = loggerPreferenceService;
            _gaugeLogDefinitionConfigurationService = gaugeLogDefinitionConfigurationService;

            _userDialogs = userDialogs;
            _navigationService = navigationService;
            _statusBarViewModel = statusBarViewModel;

            _loggerService.GaugeDefinitionsUpdated += OnGaugeDefinitionsUpdated;
            _loggerService.GaugeMeasured += OnGaugeMeasured;
            // Logging-to-file and connection changes only alter which menu entries are offered, so
            // they just rebuild the menu.
            _loggerService.LoggingToFileChanged += (o, e) => InitContextOptions();
            _loggerService.ConnectionLost += (o, e) => InitContextOptions();
            _loggerPreferenceService.CarConfigChanged += OnCarConfigChanged;

            _positioner = new GaugeViewLayoutPositioner();
            GaugeItemsAutoAdjustedCommand = new TraceableCommand(GaugeItemsAutoAdjusted, nameof(GaugeItemsAutoAdjusted));

            // GaugeItems is still null here, so the first menu holds only the entries that depend
            // on the logger state.
            InitContextOptions();
        }

        /// <summary>
        /// Builds a new dictionary and assigns it whole, so a binding sees a changed property.
        /// Entries that change state call this method again, so the menu flips, for example from
        /// Unlock to Lock.
        /// </summary>
        private void InitContextOptions()
        {
            var ctxOptions = new Dictionary<string, System.Action>();
            // The null-conditional yields null before any gauges exist, and comparing with true
            // treats that as no visible gauge. Lock, Unlock and auto-adjust therefore need at
            // least one visible gauge.
            if (GaugeItems?.Any(x => x.Visible) == true)
            {
                if (GaugesDashboardTouchManager.IsUnlocked)
                    ctxOptions[AppResources.GaugesDashboard_ContextOptions_Lock] = () =>
                    {
                        GaugesDashboardTouchManager.IsUnlocked = false;
                        InitContextOptions();
                    };
                else
                    ctxOptions[AppResources.GaugesDashboard_ContextOptions_Unlock] = () =>
                    {
                        GaugesDashboardTouchManager.IsUnlocked = true;
                        InitContextOptions();
                    };

                ctxOptions[AppResources.GaugesDashboard_ContextOptions_AutoAdjust] = async () => await AutoAdjustAsync();
            }

            // Auto-logging can be toggled only while the logger is started, and exactly one of the
            // Enable and Disable entries is offered then.
            if (_loggerService.IsLoggerStarted && _loggerService.IsAutoLogToFileEnabled)
                ctxOptions[AppResources.GaugesDashboard_ContextOptions_AutoLogToFile_Disable] = () =>
                {
                    _loggerService.ToggleAutoLogToFile();
                    InitContextOptions();
                };
            else if (_loggerService.IsLoggerStarted)
                ctxOptions[AppResources.GaugesDashboard_ContextOptions_AutoLogToFile_Enable] = () =>
                {
                    _loggerService.ToggleAutoLogToFile();
                    InitContextOptions();
                };

            // The parameter, unit and display pages are hidden while logging to file. The alerts
            // page is offered in every state.
            if (!_loggerService.IsLoggingToFile)
            {
                ctxOptions[AppResources.GaugesDashboard_ContextOptions_LoggerParameters] = async () => await _navigationService.NavigateAsync(PageType.LoggerParameters, null);
                ctxOptions[AppResources.GaugesDashboard_ContextOptions_LoggerUnits] = async () => await _navigationService.NavigateAsync(PageType.LoggerUnits, null);
                ctxOptions[AppResources.GaugesDashboard_ContextOptions_LoggerDisplay] = async () => await _navigationService.NavigateAsync(PageType.LoggerDisplay, null);
            }

            ctxOptions[AppResources.GaugesDashboard_ContextOptions_LoggerAlerts] = async () => await _navigationService.NavigateAsync(PageType.LoggerAlerts, null);

            ContextOptions = ctxOptions;
        }

        /// <summary>
        /// Lays out only the visible gauges, then saves their configs. With no visible gauge it
        /// shows an alert and changes nothing.
        /// </summary>
        private async Task AutoAdjustAsync()
        {
            var gaugeItems = GaugeItems.Where(x => x.Visible).ToList();
            if (gaugeItems.Count == 0)
            {
                await _userDialogs.AlertAsync(AppResources.LoggerDisplayGauges_NoVisibleParameters, null, AppResources.Ok);
                return;
            }

            // The limit is inclusive. With a limit of L, L visible gauges get the grid layout and
            // L + 1 get the item-based layout.
            if (gaugeItems.Count <= GridAutoLayoutPositionerPlatformSettings.GaugeCountLimit)
            {
                _positioner.AutoAdjustByGrid(gaugeItems.OfType<IShapeHolderViewModel>());
            }
            else
            {
                _positioner.AutoAdjustByItems(gaugeItems.OfType<IShapeHolderViewModel>());
            }

            // Only the visible gauges' configs are saved. Hidden gauges keep their stored layout.
            var configs = gaugeItems.Select(x => x.GetConfig());
            await _gaugeLogDefinitionConfigurationService.SetAsync(configs);
        }

        private void OnCarConfigChanged(object sender, CarLoggerPreferenceConfiguration e)
        {
            // A null collection is treated as empty, so a car config change before the definitions
            // arrive does nothing.
            foreach (var x in (_gaugeItems ?? new ObservableCollection<GaugeItemViewModel>()))
            {
                x.UpdateGaugeName(e.PresentA2lMeasurementName);
            }
        }

        /// <summary>
        /// Runs as an async void event handler. The cache is cleared before the await, so
        /// measurements arriving during creation find no stale gauges.
        /// </summary>
        private async void OnGaugeDefinitionsUpdated(object sender, IReadOnlyList<GaugeLogDefinition> e)
        {
            _referencesCache.Clear();
            var vms = await _gaugeItemViewModelsFactory.CreateAsync(e, OnGaugeRemoved);
            foreach(var vm in vms)
            {
                // The cache is filled before GaugeItems is replaced, so new view models can take
                // measurements before they appear on screen.
                _referencesCache[(vm.ModuleId, vm.DefinitionCode)] = vm;
            }
            // Replacing the bound collection and rebuilding the menu are sent to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                GaugeItems = new ObservableCollection<GaugeItemViewModel>(vms);
                InitContextOptions();
            });
        }

        private void OnGaugeMeasured(object sender, IEnumerable<GaugeLogMeasurement> e)
        {
            try
            {
                foreach (var measure in e)
                {
                    // Measurements for hidden or unknown gauges are dropped.
                    if (_referencesCache.TryGetValue((measure.ModuleId, measure.DefinitionCode), out var vm) && vm.Visible)
                    {
                        vm.Update(measure);
                    }
                }
            }
            catch (System.InvalidOperationException ex)
            {
                // The exception is logged rather than thrown out of the event. The remaining
                // measurements in that batch are skipped.
                Logger.Warn(ex, "OnGaugeMeasured error");
            }
        }

        /// <summary>
        /// Acts according to the page being left and the type of its result. The LoggerDisplay
        /// branch runs only when the result is true. The menu is rebuilt in every case.
        /// </summary>
        public async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            if ((previousPage == PageType.LoggerDisplay && arg is bool visibilityChanged && visibilityChanged))
            {
                await UpdateGaugeItemsAfterChanges();
            }
            else if (previousPage == PageType.LoggerDisplayGaugeItem && arg is GaugeUserInterfaceConfig config)
            {
                await UpdateGaugeItemViewModelAsync(config);
            }
            else if (previousPage == PageType.LoggerReplaceGaugeItem && arg is LoggerReplaceGaugeItemSubmitResult replaceConfig)
            {
                await ReplaceGaugeItemViewModelAsync(replaceConfig);
            }

            InitContextOptions();
        }

        private async Task UpdateGaugeItemViewModelAsync(GaugeUserInterfaceConfig config)
        {
            var gi = GaugeItems.FirstOrDefault(e => e.ModuleId == config.ModuleId && e.DefinitionCode == config.DefinitionCode);
            // A config for a gauge that is no longer shown is ignored.
            if (gi == null)
                return;

            await gi.GaugeChangePromptSubmittedAsync(config);
        }

        /// <summary>
        /// Replaces the old gauge with a freshly created one for the new definition. If the new
        /// definition is not in the logger's definitions, it only logs a warning.
        /// </summary>
        private async Task ReplaceGaugeItemViewModelAsync(LoggerReplaceGaugeItemSubmitResult config)
        {
            var def = _loggerService.GaugeDefinitions.FirstOrDefault(x => x.ModuleId == config.New.ModuleId && x.DefinitionCode == config.New.DefinitionCode);
            if (def == null)
            {
                Logger.Warn("Could not find gauge definition to replace [{Old}] to [{New}]", config.Old.DefinitionCode, config.New.DefinitionCode);
                return;
            }
            var newVm = await _gaugeItemViewModelsFactory.CreateAsync(def, OnGaugeRemoved);

            var old = GaugeItems.FirstOrDefault(e => e.ModuleId == config.Old.ModuleId && e.DefinitionCode == config.Old.DefinitionCode);
            if (old != null)
            {
                GaugeItems.Remove(old);
                _referencesCache.TryRemove((old.ModuleId, old.DefinitionCode), out _);
            }

            // Removes any gauge that already shows the new key, so the key is never listed twice.
            // Replacing A with an already shown B leaves a single B at the end of the list.
            var exists = GaugeItems.FirstOrDefault(e => e.ModuleId == newVm.ModuleId && e.DefinitionCode == newVm.DefinitionCode);
            if (exists != null)
            {
                GaugeItems.Remove(exists);
                _referencesCache.TryRemove((exists.ModuleId, exists.DefinitionCode), out _);
            }
            GaugeItems.Add(newVm);
            _referencesCache[(newVm.ModuleId, newVm.DefinitionCode)] = newVm;
        }

        private async Task UpdateGaugeItemsAfterChanges()
        {
            // With no definitions the current gauges are left as they are rather than all removed.
            if (_loggerService.GaugeDefinitions.Count == 0)
                return;

            var newGaugeItems = await _gaugeItemViewModelsFactory.CreateAsync(_loggerService.GaugeDefinitions, OnGaugeRemoved);

            // Pairs each newly built view model with the gauge currently shown for the same key,
            // or null if none.
            var dict = newGaugeItems.ToDictionary(x => x, x => GaugeItems.FirstOrDefault(e => e.ModuleId == x.ModuleId && e.DefinitionCode == x.DefinitionCode)).ToList();
            var added = dict.Where(x => x.Value == null).ToList();
            // Current gauges with no counterpart among the new definitions.
            var removed = GaugeItems.Where(x => !newGaugeItems.Any(v => x.ModuleId == v.ModuleId && x.DefinitionCode == v.DefinitionCode)).ToList();

            foreach (var newVm in added.ToList())
            {
                GaugeItems.Add(newVm.Key);
                _referencesCache[(newVm.Key.ModuleId, newVm.Key.DefinitionCode)] = newVm.Key;
            }

            foreach (var removedVm in removed.ToList())
            {
                GaugeItems.Remove(removedVm);
                _referencesCache.TryRemove((removedVm.ModuleId, removedVm.DefinitionCode), out _);
            }

            // Matched gauges keep their existing instance, so cache entries and bindings stay
            // valid, and only take on the new visibility, presentation type and shape. With
            // definitions {A, B} and shown gauges {B, C}: A is added, C is removed, and B is
            // updated in place.
            foreach (var vm in dict.Where(x => x.Value != null))
            {
                vm.Value.Visible = vm.Key.Visible;
                vm.Value.PresentationType = vm.Key.PresentationType;
                vm.Value.Shape = vm.Key.Shape;
            }
        }

        /// <summary>
        /// Passed to the factory as the removal callback. It matches by key rather than by
        /// reference, so a view model from an earlier creation pass still removes the shown gauge.
        /// The menu is rebuilt because removing the last visible gauge drops the lock and adjust
        /// entries.
        /// </summary>
        private void OnGaugeRemoved(GaugeItemViewModel removedVm)
        {
            var vm = GaugeItems.FirstOrDefault(x => x.ModuleId == removedVm.ModuleId && x.DefinitionCode == removedVm.DefinitionCode);
            if (vm != null)
            {
                GaugeItems.Remove(vm);
                _referencesCache.TryRemove((vm.ModuleId, vm.DefinitionCode), out _);
                InitContextOptions();
            }
        }

        private async void GaugeItemsAutoAdjusted(object obj)
        {
            // The command parameter must be a read-only list of gauge view models; anything else
            // is ignored. Unlike AutoAdjustAsync, it saves the configs of every item passed,
            // visible or not.
            if (!(obj is IReadOnlyList<GaugeItemViewModel> items))
                return;

            var configs = items.Select(x => x.GetConfig()).ToList();
            await _gaugeLogDefinitionConfigurationService.SetAsync(configs);
        }

        /// <summary>
        /// Empties the cache and the existing collection in place rather than replacing it, then
        /// rebuilds the menu without the gauge entries.
        /// </summary>
        public void ClearGaugeItems()
        {
            _referencesCache?.Clear();
            GaugeItems?.Clear();
            InitContextOptions();
        }
    }
}
