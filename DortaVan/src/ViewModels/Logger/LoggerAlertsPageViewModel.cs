/*
 * Drives the alerts page, which combines the destination preferences with the per-module alert
 * lists. The selected tab index is mapped onto those two child view models. Submit saves
 * preferences first, then modules, then navigates back. OnNavigatedToAsync reloads both children
 * on normal entry. When returning from the alert item page it only merges the returned alert, so
 * the lists already in memory are kept.
 */
using Acr.UserDialogs;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels.Logger.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerAlertsPageViewModel : PageViewModel, IContextOptionsViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly ILoggerService _loggerService;
        private readonly IUserDialogs _userDialogs;
        private LoggerAlertsPreferencesViewModel _loggerAlertsPreferences;
        private LoggerAlertsModulesViewModel _loggerAlertsModules;
        private int _selectedTabIndex;



        /// <summary>
        /// Delegates to whichever modules view model is currently assigned, so its options are read
        /// on each access.
        /// </summary>
        public Dictionary<string, System.Action> ContextOptions => LoggerAlertsModules.ContextOptions;


        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                SetProperty(ref _selectedTabIndex, value);

                // Tabs 0 and 1 select the module with the same index, and any other value yields
                // -1. For example, tab 2 gives SelectedModuleIndex -1 and Selected true, while tab
                // 1 gives 1 and false. This runs even when SetProperty finds no change, and it
                // relies on both backing fields having been set by the constructor.
                _loggerAlertsModules.SelectedModuleIndex = _selectedTabIndex < 2 ? _selectedTabIndex : -1;
                _loggerAlertsPreferences.Selected = _selectedTabIndex == 2;
            }
        }

        public ICommand SubmitCommand { get; }

        public LoggerAlertsPreferencesViewModel LoggerAlertsPreferences
        {
            get { return _loggerAlertsPreferences; }
            private set { SetProperty(ref _loggerAlertsPreferences, value); }
        }

        public LoggerAlertsModulesViewModel LoggerAlertsModules
        {
            get { return _loggerAlertsModules; }
            private set { SetProperty(ref _loggerAlertsModules, value); }
        }


        public LoggerAlertsPageViewModel(INavigationService navigationService, ILoggerService loggerService, IUserDialogs userDialogs, LoggerAlertsPreferencesViewModel loggerAlertsPreferences, LoggerAlertsModulesViewModel loggerAlertsModules)
        {
            _navigationService = navigationService;
            _loggerService = loggerService;
            _userDialogs = userDialogs;
            LoggerAlertsPreferences = loggerAlertsPreferences;
            LoggerAlertsModules = loggerAlertsModules;
            SubmitCommand = new TraceableCommand(Submit, nameof(Submit));
        }


        public async void Submit()
        {
            // Preferences are awaited before modules, and navigating back happens only after both
            // saves have completed.
            await LoggerAlertsPreferences.SubmitAsync();
            await LoggerAlertsModules.SubmitAsync();
            await _navigationService.NavigateToPreviousAsync(true);
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // A submitted alert item is applied to the module lists, and the reload below is
            // skipped.
            if(previousPage == PageType.LoggerAlertItem && arg is LoggerAlertItemPageSubmitResult result)
            {
                LoggerAlertsModules.UpdateAlerts(result);
                return;
            }
            else if(previousPage == PageType.LoggerAlertItem)
            {
                return;
            }

            // For any other previous page, preferences are loaded first, then modules.
            await LoggerAlertsPreferences.OnNavigatedToAsync();
            await LoggerAlertsModules.OnNavigatedToAsync();
        }
    }
}
