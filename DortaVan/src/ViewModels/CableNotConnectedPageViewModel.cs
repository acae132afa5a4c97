/*
 * Backs the screen shown when no cable connection is available: it shows the live connectivity
 * status and lets the user start a connection. The status is copied from the connectivity checker
 * on navigation and again whenever the checker raises StatusChanged. Connecting opens a pending
 * page and runs the connection on a background task. It then either messages the pending page to
 * close or shows an error popup, and IsBusy keeps a second tap from starting another attempt in
 * the meantime.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Rating;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Forms;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace DortaVan.ViewModels
{
    public class CableNotConnectedPageViewModel : PageViewModel
    {
        private readonly IDCANService _dCANService;
        private readonly INavigationService _navigationService;
        private readonly ICarConnectivityStatusChecker _carConnectivityStatusChecker;
        private readonly IRateAppService _rateAppService;
        private CarConnectivity _carConnectivity;

        public ICommand ConnectCommand { get; }

        public CarConnectivity CarConnectivity
        {
            get => _carConnectivity;
            private set => SetProperty(ref _carConnectivity, value);
        }

        public CableNotConnectedPageViewModel(IDCANService dCANService, INavigationService navigationService,
            ICarConnectivityStatusChecker carConnectivityStatusChecker, IRateAppService rateAppService)
        {
            _dCANService = dCANService;
            _navigationService = navigationService;
            _carConnectivityStatusChecker = carConnectivityStatusChecker;
            _rateAppService = rateAppService;

            // Subscribed once in the constructor for the life of this view model, so status
            // changes update CarConnectivity even before the page is navigated to.
            _carConnectivityStatusChecker.StatusChanged += (o, e) => UpdateCarConnectStatus();
            ConnectCommand = new TraceableCommand(Connect);
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            UpdateCarConnectStatus();
            await _rateAppService.ShowReviewAppPrompt();
        }

        private async void Connect()
        {
            if (IsBusy) return;
            IsBusy = true;

            // The pending page is told to go on to MyCar when it finishes and to return to this
            // page on back.
            await _navigationService.NavigateAsync(PageType.Pending, new PendingPageNavigationArgs
            {
                Text = AppResources.Connect_Connecting,
                NextPage = PageType.MyCar,
                BackPage = PageType.CableNotConnected
            });

            try
            {
                // Runs the connection off the calling thread. On success, the pending page is told
                // to close through the messaging center.
                await Task.Run(async () => await _dCANService.Connect());
                MessagingCenter.Send<object>(this, "PendingPageCloseNavigationMessage");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error!");
                await HandleConnectException(ex);
            }
            finally
            {
                Logger.Info("finally");
                // Reset in finally, so a failed connection still allows another try.
                IsBusy = false;
            }
        }

        private async Task HandleConnectException(Exception e)
        {
            Logger.Error(e);
            // Only the UnsupportedModule and UnsupportedRegion reasons map to messages, so a
            // VehicleNotSupportedException with any other reason shows no popup. Every other
            // exception shows its own message.
            if (e is VehicleNotSupportedException exception)
            {
                if (exception.Reason == VehicleNotSupportedException.ReasonType.UnsupportedModule)
                {
                    await ShowErrorUserMessage(AppResources.UnsupportedModule);
                }
                else if (exception.Reason == VehicleNotSupportedException.ReasonType.UnsupportedRegion)
                {
                    await ShowErrorUserMessage(AppResources.Car_Region_Unsupported_Message);
                }
            }
            else
            {
                await ShowErrorUserMessage(e.Message);
            }
        }

        private async Task ShowErrorUserMessage(string message)
        {
            // Wraps the text in an error CommandResult so the popup used for command results can
            // show it, and passes the message name "PendingPageBackNavigationMessage" along with
            // it.
            CommandResult fakeResult = new CommandResult
            {
                Message = message, Result = CommandResultType.Error
            };
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                new UserMessageCommandResult("PendingPageBackNavigationMessage", fakeResult)
            );
        }

        private void UpdateCarConnectStatus()
        {
            // Posted to the main thread, so the bound property changes there whichever thread
            // raised StatusChanged.
            Device.BeginInvokeOnMainThread(() => { CarConnectivity = _carConnectivityStatusChecker.Status; });
        }
    }
}
