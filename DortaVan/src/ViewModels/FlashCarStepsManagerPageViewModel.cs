using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.FlashCarAllowance;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.User;
using DortaVan.Helpers;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// The flash hub of the connected car: the products it may be flashed with (bought or not), ECU
    /// activation ("Install") while the car is not activated, and the way to diagnostics and the logger.
    /// </summary>
    public class FlashCarStepsManagerPageViewModel : PageViewModel
    {
        private readonly IDCANService _dCANService;
        private readonly IFlashCarAllowanceService _flashCarAllowanceService;
        private readonly IPurchaseService _purchaseService;
        private readonly IAppContext _appContext;
        private readonly IActivateCarFlashCommand _activateCarFlashCommand;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;
        private ObservableCollection<FlashCarAllowanceItemViewModel> _flashCarAllowanceItemViewModels;
        private Car _car;
        private bool _canActivate;

        public FlashCarStepsManagerPageViewModel(IDCANService dCANService, IFlashCarAllowanceService flashCarAllowanceService,
            IPurchaseService purchaseService, IAppContext appContext, IActivateCarFlashCommand activateCarFlashCommand,
            INavigationService navigationService, IUserDialogs userDialogs)
        {
            _dCANService = dCANService;
            _flashCarAllowanceService = flashCarAllowanceService;
            _purchaseService = purchaseService;
            _appContext = appContext;
            _activateCarFlashCommand = activateCarFlashCommand;
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            ActivateCommand = new TraceableCommand(Activate, nameof(Activate));
            GoToDiagnosticsCommand = new TraceableCommand(GoToDiagnostics, nameof(GoToDiagnostics));
            GoToLoggerCommand = new TraceableCommand(async () => await GoToLogger(), nameof(GoToLogger));
        }

        public ICommand ActivateCommand { get; }
        public ICommand GoToDiagnosticsCommand { get; }
        public ICommand GoToLoggerCommand { get; }

        public ObservableCollection<FlashCarAllowanceItemViewModel> FlashCarAllowanceItemViewModels
        {
            get => _flashCarAllowanceItemViewModels;
            private set => SetProperty(ref _flashCarAllowanceItemViewModels, value);
        }

        public bool CanActivate
        {
            get => _canActivate;
            private set => SetProperty(ref _canActivate, value);
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg = null)
        {
            await base.OnNavigatedToAsync(previousPage, arg);
            _car = await _dCANService.GetConnectedCar();
            if (_car == null)
                return;
            var items = await _flashCarAllowanceService.GetFlashAllowanceItems(_car);
            FlashCarAllowanceItemViewModels = new ObservableCollection<FlashCarAllowanceItemViewModel>(
                items.Select(i => new FlashCarAllowanceItemViewModel(i, _car)));
            CanActivate = !_car.Activated;
        }

        /// <summary>
        /// Opens the logger when the car's purchases hold a logger licence or the user's role gives
        /// logger access.
        /// </summary>
        public async Task GoToLogger()
        {
            var car = _car ?? await _dCANService.GetConnectedCar();
            var purchases = car == null ? null : await _purchaseService.GetPurchases(car.Fingerprint);
            if (purchases?.HasLoggerLicense() != true && !_appContext.HasLoggerAccess())
            {
                await _userDialogs.AlertAsync(AppResources.Message_Activate_BuyLicenseFirst, null, AppResources.Ok);
                return;
            }

            await _navigationService.NavigateAsync(PageType.Logger);
        }

        private async void GoToDiagnostics()
        {
            await _navigationService.NavigateAsync(PageType.Diagnostics);
        }

        private async void Activate()
        {
            try
            {
                var car = await _dCANService.GetConnectedCar();
                if (car.Activated)
                {
                    await _userDialogs.AlertAsync(AppResources.Messag_Already_Activated, null, AppResources.Ok);
                    return;
                }

                var purchases = await _purchaseService.GetPurchases(car.Fingerprint);
                if (!purchases.HasFlasherLicense())
                {
                    await _userDialogs.AlertAsync(AppResources.Message_Activate_BuyLicenseFirst, null, AppResources.Ok);
                    return;
                }

                await _navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, new FlashingCarPageNavigationArgs
                {
                    ContinousCommand = _activateCarFlashCommand,
                    WarningInfos = FlashingCarWarningInfo.GetWarningInfos(StageType.Activated)
                });
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Activation failed");
                await _userDialogs.AlertAsync(ex.Message, AppResources.Error_Occured, AppResources.Ok);
            }
        }
    }
}
