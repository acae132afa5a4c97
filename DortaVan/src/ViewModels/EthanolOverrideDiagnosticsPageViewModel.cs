/*
 * Lists ethanol content override actions for a car whose installed custom code passes the 7.1
 * check, and runs the one the user picks. On navigation the connected car is fetched, the locators
 * are loaded with a true flag, and only then are the five entries built, or none when the version
 * check fails. The read entries fetch the override flag or value and show the service's reply in a
 * message popup. Enable and Disable write flag 1 or 0, and Configure writes a percentage picked
 * from an action sheet; every write also ends in a message popup with the service's result.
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
    public class EthanolOverrideDiagnosticsPageViewModel : PageViewModel
    {
        private readonly ICustomCodeDiagnosticServices _customCodeDiagnosticServices;
        private readonly INavigationService _navigationService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Used only by the configure entry, for the percentage action sheet and the parse-failure
        /// alert.
        /// </summary>
        private readonly IUserDialogs _userDialogs;

        private bool _hasBarBackButton;
        /// <summary>
        /// True only for a car with a non-empty fingerprint whose Supported value equals true; a
        /// null car short-circuits to false.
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

        public EthanolOverrideDiagnosticsPageViewModel(INavigationService navigationService,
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
            HasBarBackButton = !string.IsNullOrEmpty(c?.Fingerprint) && c.Supported == true;
            // With no car the list is emptied, and neither the locators nor the entries are
            // loaded.
            if (c == null)
            {
                DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
                return;
            }
            // The locators are loaded before the entries are built, and always with true, so the
            // argument never depends on which entries appear.
            await _customCodeDiagnosticServices.GetAllLocatorsAsync(c, true);
            InitCommandItems(c);
        }

        /// <summary>
        /// Initialize the command category/list items
        /// </summary>
        /// <param name="connectedCar"></param>
        private void InitCommandItems(Flasher.Services.Models.Car connectedCar)
        {
            // A car failing the 7.1 check ends with an empty list, which is logged as [].
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();

            //7.1 and above
            if (CustomCode.CustomCodeVersions.IsAtLeastCustomCodev71(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                // Adds five entries in a fixed order: read status, read value, enable, disable,
                // configure.
                foreach (var c in GetCustomCodev71Commands())
                    DiagnosticCommands.Add(c);
            }

            Logger.Info($"Available options: {Newtonsoft.Json.JsonConvert.SerializeObject(this.DiagnosticCommands.Select(x => x.CommandName))}");

        }

        /// <summary>
        /// Every read and write in this class passes true for both bool arguments; the service's
        /// reply is shown as it is in a message popup.
        /// </summary>
        private async void ReadStatusCommandAsync()
        {
            var res = await _customCodeDiagnosticServices.ReadFlexFuelEthanolContentOverrideFlagAsync(true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(res));
        }
        private async void ReadValueCommandAsync()
        {
            var res = await _customCodeDiagnosticServices.ReadFlexFuelEthanolContentOverrideValueAsync(true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(res));
        }

        /// <summary>
        /// Returns Task rather than void so the enable and disable handlers can await both the
        /// write and the popup.
        /// </summary>
        private async Task SetStatusCommandAsync(byte value)
        {
            var res = await _customCodeDiagnosticServices.SetFlexFuelEthanolContentOverrideFlagAsync(value, true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(res));
        }
        private async Task SetValueCommandAsync(byte value)
        {
            var res = await _customCodeDiagnosticServices.SetFlexFuelEthanolContentOverrideValueAsync(value, true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(res));
        }

        #region Diagnostic enumeration



        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev71Commands()
        {
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Read_Action,
                Command = new TraceableCommand(ReadStatusCommandAsync, nameof(ReadStatusCommandAsync)),
                CommandName = AppResources.Diagnostics_CustomCodeReadActiveStatus_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Read_Action,
                Command = new TraceableCommand(ReadValueCommandAsync, nameof(ReadValueCommandAsync)),
                CommandName = AppResources.Diagnostics_CustomCodeReadActiveValue_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(EthanolOverrideEnable, nameof(EthanolOverrideEnable)),
                CommandName = AppResources.Diagnostics_CustomCodeEnable_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(EthanolOverrideDisable, nameof(EthanolOverrideDisable)),
                CommandName = AppResources.Diagnostics_CustomCodeDisable_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(EthanolOverrideValueConfigure, nameof(EthanolOverrideValueConfigure)),
                CommandName = AppResources.Diagnostics_CustomCodeConfigure_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }
        #endregion

        #region Commands implementation

        #region Custom code: Ethanol Override
        /// <summary>
        /// Enabling ethanol override
        /// </summary>
        private async void EthanolOverrideEnable()
        {
            // Writes flag value 1; EthanolOverrideDisable writes 0 through the same method.
            await SetStatusCommandAsync(1);
        }
        /// <summary>
        /// Disabling ethanol override
        /// </summary>
        private async void EthanolOverrideDisable()
        {
            await SetStatusCommandAsync(0);
        }

        private async void EthanolOverrideValueConfigure()
        {
            // Choices run from min to max in steps of step: Range(0, 101) filtered by i % 5 == 0
            // gives 21 labels, 0%, 5%, up to 100%; max must stay at or below 255, because the
            // picked label is parsed back into a byte.
            int min = 0;
            int max = 100;
            int step = 5;
            var options =
                Enumerable.Range(min, max - min + 1)
                .Where(i => (i - min) % step == 0)
                .Select(x => $"{x}%")
                .ToArray();
            byte actualValue;
            // The '%' is stripped before parsing, so "35%" becomes byte 35; any reply that is not
            // a byte once stripped shows the error alert and writes nothing.
            if (!byte.TryParse((await _userDialogs.ActionSheetAsync(AppResources.CustomCodeDiagnostics_SelectEthanolContentPercentage, AppResources.Cancel, null, null, options)).Replace("%", ""), out actualValue))
            {
                await _userDialogs.AlertAsync(AppResources.CustomCodeDiagnostics_FailedToParseUserInput, AppResources.Error, AppResources.Ok);
                return;
            }
            // Reached only after a successful parse, so the value sent is the number from the
            // picked label.
            await SetValueCommandAsync(actualValue);
        }
        #endregion
        #endregion
    }
}
