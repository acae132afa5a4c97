/*
 * Lists exhaust flap actions for a car whose installed custom code passes the 7.1 check, and runs
 * the one the user picks. On navigation the car is fetched, the locators are loaded with a true
 * flag, and then four entries are built: read the current flap status, or set it to open, closed
 * or OEM. Each action calls the diagnostic service and shows its reply in a message popup.
 */
using Acr.UserDialogs;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.ViewModels
{
    public class ExhaustFlapDiagnosticsPageViewModel : PageViewModel
    {
        private readonly ICustomCodeDiagnosticServices _customCodeDiagnosticServices;
        private readonly INavigationService _navigationService;
        private readonly IDCANService _dCANService;
        private readonly IUserDialogs _userDialogs;

        private bool _hasBarBackButton;
        /// <summary>
        /// True only for a car with a non-empty fingerprint whose Supported value equals true.
        /// </summary>
        public bool HasBarBackButton
        {
            get { return _hasBarBackButton; }
            private set { SetProperty(ref _hasBarBackButton, value); }
        }

        private ObservableCollection<DiagnosticCommandItemModel> _diagnosticCommands;
        public ObservableCollection<DiagnosticCommandItemModel> DiagnosticCommands
        {
            get { return _diagnosticCommands; }
            private set { SetProperty(ref _diagnosticCommands, value); }
        }

        #region Constructors

        public ExhaustFlapDiagnosticsPageViewModel(INavigationService navigationService,
                               IDCANService dCANService,
                               IUserDialogs userDialogs,
                               ICustomCodeDiagnosticServices customCodeDiagnosticServices)
        {
            _navigationService = navigationService;
            _dCANService = dCANService;
            _userDialogs = userDialogs;
            _customCodeDiagnosticServices = customCodeDiagnosticServices;

            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
        }
        #endregion

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            var c = await _dCANService.GetConnectedCar();
            // A null car short-circuits at the fingerprint check, so Supported is never read and
            // the flag is false.
            HasBarBackButton = !string.IsNullOrEmpty(c?.Fingerprint) && c.Supported == true;
            if (c == null)
            {
                DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
                return;
            }
            // The locators are loaded first, always with true, and then the entries are built for
            // the same car.
            await _customCodeDiagnosticServices.GetAllLocatorsAsync(c, true);
            InitCommandItems(c);
        }

        /// <summary>
        /// Initialize the command category/list items
        /// </summary>
        /// <param name="connectedCar"></param>
        private void InitCommandItems(Flasher.Services.Models.Car connectedCar)
        {
            // Rebuilt on each visit; a car failing the 7.1 check leaves the list empty, which is
            // logged as [].
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();

            //7.1 and above
            if (CustomCode.CustomCodeVersions.IsAtLeastCustomCodev71(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                foreach (var c in GetCustomCodev71Commands())
                    DiagnosticCommands.Add(c);
            }

            Logger.Info($"Available options: {Newtonsoft.Json.JsonConvert.SerializeObject(this.DiagnosticCommands.Select(x => x.CommandName))}");

        }

        /// <summary>
        /// Reads the flap status with both bool arguments true and shows the service's reply in a
        /// message popup.
        /// </summary>
        private async void ReadCommandAsync()
        {
            var res = await _customCodeDiagnosticServices.ReadExhaustFlapOtfStatusAsync(true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(res));
        }

        /// <summary>
        /// Shared by the three set handlers; it returns Task so they can await both the write and
        /// the popup.
        /// </summary>
        private async Task SetCommandAsync(byte value)
        {
            var res = await _customCodeDiagnosticServices.SetExhaustFlapOtfStatusAsync(value, true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(res));
        }

        #region Diagnostic enumeration


        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev71Commands()
        {
            // The on-screen order is read, open, closed, OEM; the read entry uses the
            // read-active-value label.
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Read_Action,
                Command = new TraceableCommand(ReadCommandAsync, nameof(ReadCommandAsync)),
                CommandName = AppResources.Diagnostics_CustomCodeReadActiveValue_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(ExhaustFlapOpen, nameof(ExhaustFlapOpen)),
                CommandName = AppResources.Diagnostics_CustomCodeOpen_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(ExhaustFlapClosed, nameof(ExhaustFlapClosed)),
                CommandName = AppResources.Diagnostics_CustomCodeClose_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(ExhaustFlapOem, nameof(ExhaustFlapOem)),
                CommandName = AppResources.Diagnostics_CustomCodeOem_Label,
                Icon = "menudiagnosticssmall.png"
            };

        }
        #endregion

        #region Commands implementation

        #region Custom code: Exhaust Flap
        /// <summary>
        /// The handlers map Open to 2, Closed to 1 and OEM to 0, and each byte is passed unchanged
        /// to SetExhaustFlapOtfStatusAsync.
        /// </summary>
        private async void ExhaustFlapOpen()
        {
            await SetCommandAsync(2);
        }

        private async void ExhaustFlapClosed()
        {
            await SetCommandAsync(1);
        }
        private async void ExhaustFlapOem()
        {
            await SetCommandAsync(0);
        }
        #endregion
        #endregion
    }
}
