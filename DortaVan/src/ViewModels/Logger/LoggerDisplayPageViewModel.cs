/*
 * Backs the logger display settings page by combining a gauges view model and a preferences view
 * model and exposing three commands over them. Navigating into the page and resetting to defaults
 * both act on gauges first and then on preferences. Submit saves gauges, and only if that reports
 * success does it save preferences and go back. The misc command builds an action sheet whose
 * entries depend on the current gauge visibility, and runs the action behind the label the user
 * picks.
 */
using Acr.UserDialogs;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Views.Logger.Services;
using Xamarin.Forms.Internals;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerDisplayPageViewModel : PageViewModel
    {
        private readonly IUserDialogs _userDialogs;
        private readonly INavigationService _navigationService;

        public LoggerDisplayGaugesViewModel Gauges { get; }
        public LoggerDisplayPreferencesViewModel Preferences { get; }
        public ICommand MiscCommand { get; }
        public ICommand DefaultsCommand { get; }
        public ICommand SubmitCommand { get; }

        public LoggerDisplayPageViewModel(LoggerDisplayGaugesViewModel gauges,
            LoggerDisplayPreferencesViewModel preferences,
            IUserDialogs userDialogs,
            INavigationService navigationService)
        {
            _userDialogs = userDialogs;
            _navigationService = navigationService;
            Gauges = gauges;
            Preferences = preferences;
            DefaultsCommand = new TraceableCommand(Defaults, nameof(Defaults));
            SubmitCommand = new TraceableCommand(Submit, nameof(Submit));
            MiscCommand = new TraceableCommand(Misc, nameof(Misc));
        }

        private async void Misc(object obj)
        {
            // Menu labels are the dictionary keys, so the visible text is also the lookup key; the
            // later Add calls throw if a label repeats one already present.
            var commands = new Dictionary<string, Action>
            {
                [AppResources.LoggerDisplayPage_Misc_SetAllToCircularType] = () => { Gauges.SetAllToType(GaugePresentationType.Circular); },
                [AppResources.LoggerDisplayPage_Misc_SetAllToRectangleType] = () => { Gauges.SetAllToType(GaugePresentationType.Rectangle); }
            };

            // Show-all is offered only when at least one gauge is hidden, and hide-all only when
            // at least one is visible; a mix of visible and hidden gauges offers both, and an
            // empty gauge list offers neither.
            if (Gauges.Items.Any(x => !x.Visible))
            {
                commands.Add(AppResources.LoggerDisplayPage_Misc_MarkAllAsVisible, () => Gauges.Items.ForEach(x => x.Visible = true));
            }

            if (Gauges.Items.Any(x => x.Visible))
            {
                commands.Add(AppResources.LoggerDisplayPage_Misc_MarkAllAsHidden, () => Gauges.Items.ForEach(x => x.Visible = false));
            }

            // These labels are formatted with the limit values from
            // GridAutoLayoutPositionerPlatformSettings, so the limit text is fixed when the menu
            // is built.
            commands.Add(string.Format(AppResources.LoggerDisplayPage_Misc_AutoAdjustToGrid, GridAutoLayoutPositionerPlatformSettings.GaugeCountLimit),
                () => Gauges.AutoAdjustToGrid());

            commands.Add(
                string.Format(AppResources.LoggerDisplayPage_Misc_AutoAdjustToFitItems, GridAutoLayoutPositionerPlatformSettings.FitToLayoutGaugeCountLimit),
                () => Gauges.AutoAdjustToFitItemsInGrid());

            string result = await _userDialogs.ActionSheetAsync(null, AppResources.Cancel, null, null, commands.Keys.ToArray());

            // Cancelling can give back null or a string that is not a menu label; turning null
            // into an empty string keeps ContainsKey from throwing on a null key, and only an
            // exact label match runs an action.
            if (commands.ContainsKey(result ?? ""))
            {
                commands[result].Invoke();
            }
        }

        private void Defaults(object obj)
        {
            Gauges.Defaults();
            Preferences.Defaults();
        }

        private async void Submit(object obj)
        {
            var gaugesSubmitted = await Gauges.SubmitAsync();

            // A false result from the gauges submit stops here, so preferences are not saved and
            // the page stays open; going back happens only after both saves have completed.
            if (!gaugesSubmitted)
            {
                return;
            }

            await Preferences.SubmitAsync();
            await _navigationService.NavigateToPreviousAsync(true);
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // Each part is awaited in turn, so preferences start loading only after gauges have
            // finished.
            await Gauges.OnNavigatedToAsync(previousPage, arg);
            await Preferences.OnNavigatedToAsync(previousPage, arg);
        }
    }
}
