/*
 * Backs the shared status bar: each command ties a bar button to navigation, the side menu, or a
 * popup. Connectivity chooses between the car page and the cable page. It needs both a known car
 * fingerprint and a connected status from the checker. ContextOptions asks the view model of the
 * current page for a set of labelled actions, shows the labels in an action sheet, and runs the
 * chosen action.
 */
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Models;
using System;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    public class StatusBarViewModel : BaseViewModel
    {
        readonly INavigationService _navigationService;
        readonly IDCANService _dCANService;
        readonly ICarConnectivityStatusChecker _carConnectivityStatusChecker;
        readonly IUserDialogs _userDialogs;

        public ICommand BackCommand { get; }
        public ICommand MenuCommand { get; }
        public ICommand MyCarsCommand { get; }
        public ICommand ConnectivityCommand { get; }
        public ICommand ContextOptionsCommand { get; }

        public StatusBarViewModel(
            INavigationService navigationService,
            IDCANService dCANService,
            ICarConnectivityStatusChecker carConnectivityStatusChecker,
            IUserDialogs userDialogs)
        {
            _navigationService = navigationService;
            _dCANService = dCANService;
            _carConnectivityStatusChecker = carConnectivityStatusChecker;
            _userDialogs = userDialogs;

            BackCommand = new TraceableCommand(Back, nameof(Back));
            MenuCommand = new TraceableCommand(Menu, nameof(Menu));
            MyCarsCommand = new TraceableCommand(MyCars, nameof(MyCars));
            ConnectivityCommand = new TraceableCommand(Connectivity, nameof(Connectivity));
            ContextOptionsCommand = new TraceableCommand(ContextOptions, nameof(ContextOptions));
        }

        private async void Connectivity(object obj)
        {
            // Both a non-empty fingerprint and the CarConnected status are required. A known
            // fingerprint with any other status still leads to CableNotConnected.
            var isConnectedCar = !string.IsNullOrEmpty(_dCANService.ConnectedCarFingerprint);
            if (isConnectedCar && _carConnectivityStatusChecker.Status == CarConnectivity.CarConnected)
            {
                await _navigationService.NavigateAsync(PageType.MyCar);
            }
            else
            {
                await _navigationService.NavigateAsync(PageType.CableNotConnected);
            }
        }

        private async void ContextOptions(object obj)
        {
            // Pages whose view model does not offer context options make this button do nothing.
            var viewModel = _navigationService.CurrentViewModel as IContextOptionsViewModel;
            if (viewModel == null)
            {
                return;
            }

            var options = viewModel.ContextOptions;
            // A null or empty set of options shows no sheet.
            if (options == null || options.Count == 0)
            {
                return;
            }

            try
            {
                // The labels are the option keys, so the string that is picked maps straight back
                // to its action.
                var result = await _userDialogs
                    .ActionSheetAsync(null, AppResources.Cancel, null, null, options.Keys.ToArray());

                // A null result is looked up as the empty string. Only a pick that matches a key
                // runs an action.
                if (options.ContainsKey(result ?? ""))
                {
                    options[result].Invoke();
                }
            }
            catch (Exception exp)
            {
                // Errors from the sheet or from the chosen action are only logged. The user sees
                // no alert.
                Logger.Error(exp, "ContextOptions error {obj}", obj);
            }
        }

        private async void MyCars(object obj)
        {
            await _navigationService.NavigateAsync(PageType.MyCars);
        }

        private void Menu(object obj)
        {
            _navigationService.OpenSideMenu();
        }

        private async void Back(object obj)
        {
            await _navigationService.NavigateToPreviousAsync();
        }
    }
}
