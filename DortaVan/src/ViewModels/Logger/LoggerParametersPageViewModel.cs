/*
 * Coordinates the logger parameters page, which has a preferences tab and one tab for each logged
 * module. It forwards the draft preference configuration to the modules view model whenever the
 * preferences load or change. It also recomputes whether the Defaults and Remove All commands are
 * available. Submit saves the modules first, then the preferences, restarts a running logger when
 * the preferences require it, and navigates back. All state changes end in UpdateEnabledState so
 * that the bindings re-read the two computed availability flags.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Gauges;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels.Logger.Models;
using BaseViewModel = DortaVan.ViewModels.BaseViewModel;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerParametersPageViewModel : PageViewModel
    {
        #region Private Fields

        private readonly INavigationService _navigationService;
        private readonly ILoggerService _loggerService;
        private readonly IUserDialogs _userDialogs;
        private LoggerParametersPreferencesViewModel _loggerParametersPreferences;
        private LoggerParametersModulesViewModel _loggerParametersModules;
        private int _selectedTabIndex;

        #endregion

        #region Public Properties

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                SetProperty(ref _selectedTabIndex, value);
                // Tabs 0 and 1 select the matching module, and tab 2 is the preferences tab.
                // Example: index 2 sets SelectedModuleIndex to -1 and marks the preferences as
                // selected.
                _loggerParametersModules.SelectedModuleIndex = _selectedTabIndex < 2 ? _selectedTabIndex : -1;
                _loggerParametersPreferences.Selected = _selectedTabIndex == 2;
                UpdateEnabledState();
            }
        }

        public ICommand LoggerDefaultsCommand { get; }
        public ICommand LoggerRemoveAllCommand { get; }
        public ICommand SubmitCommand { get; }

        public LoggerParametersPreferencesViewModel LoggerParametersPreferences
        {
            get => _loggerParametersPreferences;
            private set => SetProperty(ref _loggerParametersPreferences, value);
        }

        public LoggerParametersModulesViewModel LoggerParametersModules
        {
            get => _loggerParametersModules;
            private set => SetProperty(ref _loggerParametersModules, value);
        }

        /// <summary>
        /// Defaults is off while busy. It is always on for the preferences tab, and on for a module
        /// tab only when that module is enabled.
        /// </summary>
        public bool IsDefaultsEnabled
        {
            get
            {
                if (IsBusy)
                    return false;

                if (LoggerParametersPreferences.Selected)
                    return true;

                if (LoggerParametersModules.Modules != null && LoggerParametersModules.SelectedModule != null && LoggerParametersModules.SelectedModule.IsModuleEnabled)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Remove All needs an idle page, an enabled selected module and at least one checked item
        /// in that module.
        /// </summary>
        public bool IsRemoveAllEnabled
        {
            get
            {
                if (IsBusy)
                    return false;

                if (LoggerParametersModules.Modules != null && LoggerParametersModules.SelectedModule != null && LoggerParametersModules.SelectedModule.IsModuleEnabled)
                    if (LoggerParametersModules.SelectedModule.Items.Any(x => x.IsChecked))
                        return true;
                return false;
            }
        }

        #endregion

        #region Construction

        public LoggerParametersPageViewModel(
            INavigationService navigationService,
            ILoggerService loggerService,
            IUserDialogs userDialogs,
            LoggerParametersPreferencesViewModel loggerParametersPreferences,
            LoggerParametersModulesViewModel loggerParametersModules)
        {
            _navigationService = navigationService;
            _loggerService = loggerService;
            _userDialogs = userDialogs;
            LoggerParametersPreferences = loggerParametersPreferences;
            LoggerParametersModules = loggerParametersModules;

            LoggerDefaultsCommand = new TraceableCommand(LoggerDefaults, "LoggerDefaults");
            LoggerRemoveAllCommand = new TraceableCommand(LoggerRemoveAll, "LoggerRemoveAll");
            SubmitCommand = new TraceableCommand(Submit, "Submit");

            // Busy changes on this page toggle both commands off and back on.
            PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(IsBusy))
                    UpdateEnabledState();
            };

            loggerParametersPreferences.PropertyChanged += OnLoggerParametersPreferencesViewModelChanged;

            // Only changes that the modules view model reports under the name IsChecked refresh
            // the command states.
            loggerParametersModules.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(LoggerDefinitionUserConfigurationViewModel.IsChecked))
                    UpdateEnabledState();
            };

        }

        #endregion

        #region Public Methods


        public async void Submit()
        {
            // The modules are given the edited draft preferences before they submit, so they
            // validate against the pending settings, not the saved ones. If the module submit
            // fails, nothing is saved from the preferences and the page stays open.
            LoggerParametersModules.LoggerPreferenceConfiguration = LoggerParametersPreferences.GetDraftConfig();
            if (await LoggerParametersModules.SubmitAsync() == false)
                return;

            var result = await LoggerParametersPreferences.SubmitAsync();
            if (!result.Valid)
                return;

            // The page navigates back only after a valid preference submit, and after any required
            // logger restart has finished.
            if (result.ShouldRestartLogger)
                await RestartLoggerAsync();

            await _navigationService.NavigateToPreviousAsync(true);
        }

        #endregion

        #region PageViewModel Implementation

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // Preferences load first because the draft configuration the modules need comes from
            // them.
            await LoggerParametersPreferences.OnNavigatedToAsync();

            LoggerParametersModules.LoggerPreferenceConfiguration = LoggerParametersPreferences.GetDraftConfig();
            await LoggerParametersModules.OnNavigatedToAsync();

            UpdateEnabledState();
        }

        #endregion

        #region Private Methods


        private async void LoggerDefaults(object obj)
        {
            // The preferences are reset before the module defaults load. Any change notification
            // they raise goes through OnLoggerParametersPreferencesViewModelChanged, which hands
            // the new draft configuration to the modules first.
            LoggerParametersPreferences.Defaults();
            await LoggerParametersModules.Defaults();
        }

        private void LoggerRemoveAll()
        {
            LoggerParametersModules.RemoveAll();
        }

        private void OnLoggerParametersPreferencesViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var dirtyConfig = LoggerParametersPreferences.GetDraftConfig();
            // Without a draft configuration, nothing is forwarded and the command states are not
            // refreshed.
            if (dirtyConfig == null)
                return;

            LoggerParametersModules.LoggerPreferenceConfiguration = dirtyConfig;
            // A change of logger preference or master-as-slave setting can turn modules on or off.
            // A change of the A2L name setting only renames the gauges.
            if (e.PropertyName == nameof(LoggerParametersPreferencesViewModel.SelectedLoggerPreference) || e.PropertyName == nameof(LoggerParametersPreferencesViewModel.LogMasterModuleAsSlave))
            {
                LoggerParametersModules.UpdateModulesEnabledState();
            }
            else if (e.PropertyName == nameof(LoggerParametersPreferencesViewModel.PresentA2lMeasurementName))
            {
                LoggerParametersModules.UpdateGaugeNames();
            }
            else if (e.PropertyName == nameof(LoggerParametersPreferencesViewModel.IsBusy))
            {
                // The preferences' busy state is mirrored here. Through this page's own
                // PropertyChanged handler it also updates the command states.
                IsBusy = LoggerParametersPreferences.IsBusy;
            }
            UpdateEnabledState();
        }



        /// <summary>
        /// Restarts the logger only if it is currently running. It waits until the restarted logger
        /// publishes its gauge definitions, or up to 5 seconds, behind a loading dialog.
        /// </summary>
        private async Task RestartLoggerAsync()
        {
            // The semaphore starts empty, so the wait below blocks until the gauge definitions
            // update releases it.
            var semaphore = new System.Threading.SemaphoreSlim(0, 1);
            void OnGaugeDefinitionsUpdated(object sender, System.Collections.Generic.IReadOnlyList<GaugeLogDefinition> e) => semaphore.Release();

            try
            {
                if (_loggerService.IsLoggerStarted == false)
                    return;

                using (_userDialogs.Loading(AppResources.LoggerParametersPage_RestartingLogger))
                {
                    await _loggerService.StopAsync();
                    await Task.Delay(2000);
                    // The handler is subscribed before StartAsync so that an update raised during
                    // start-up still releases the wait.
                    _loggerService.GaugeDefinitionsUpdated += OnGaugeDefinitionsUpdated;
                    await _loggerService.StartAsync();
                    // A timeout is not treated as a failure: the dialog closes and Submit
                    // continues.
                    await semaphore.WaitAsync(5000);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so Submit still navigates back after a
                // failed restart.
                Logger.Error(ex, "RestartLoggerAsync error");
            }
            finally
            {
                // Unsubscribing also runs on the early return, where the handler was never added.
                // That leaves no handler attached in either case.
                _loggerService.GaugeDefinitionsUpdated -= OnGaugeDefinitionsUpdated;
            }
        }

        private void UpdateEnabledState()
        {
            // Both properties are computed, so they must be announced explicitly for the buttons
            // to refresh.
            OnPropertyChanged(nameof(IsDefaultsEnabled));
            OnPropertyChanged(nameof(IsRemoveAllEnabled));
        }
        #endregion
    }
}
