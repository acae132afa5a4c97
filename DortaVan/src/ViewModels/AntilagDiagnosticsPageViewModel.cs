/*
 * Builds the antilag diagnostics menu for the connected car and runs its commands. On navigation
 * it fetches the car, sets whether the back button shows, awaits the diagnostic service's locator
 * lookup for that car, and then rebuilds the command list from the installed custom code version.
 * Each menu item wraps a callback. Reading shows the current standing RPM setpoint in a popup.
 * Configuring asks the user to pick an RPM from an action sheet, converts it to a byte and writes
 * it, again reporting the service result in a popup.
 */
using Acr.UserDialogs;
using DortaVan.CustomCode;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.ViewModels
{
    public class AntilagDiagnosticsPageViewModel : PageViewModel
    {
        private readonly ICustomCodeDiagnosticServices _customCodeDiagnosticServices;
        private readonly INavigationService _navigationService;
        private readonly IDCANService _dCANService;
        private readonly IUserDialogs _userDialogs;

        private bool _hasBarBackButton;
        private ObservableCollection<DiagnosticCommandItemModel> _diagnosticCommands;

        /// <summary>
        /// The collection is replaced wholesale through SetProperty rather than cleared, so on each
        /// navigation the view binds to a fresh list.
        /// </summary>
        public ObservableCollection<DiagnosticCommandItemModel> DiagnosticCommands
        {
            get => _diagnosticCommands;
            private set => SetProperty(ref _diagnosticCommands, value);
        }

        public bool HasBarBackButton
        {
            get => _hasBarBackButton;
            private set => SetProperty(ref _hasBarBackButton, value);
        }

        public AntilagDiagnosticsPageViewModel(INavigationService navigationService,
            IDCANService dCANService, IUserDialogs userDialogs, ICustomCodeDiagnosticServices customCodeDiagnosticServices)
        {
            _navigationService = navigationService;
            _dCANService = dCANService;
            _userDialogs = userDialogs;
            _customCodeDiagnosticServices = customCodeDiagnosticServices;
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
        }
        
        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            Car connectedCar = await _dCANService.GetConnectedCar();
            // True only when the car exists, has a non-empty fingerprint and Supported is exactly
            // true; a null car short-circuits through the null-conditional and gives false.
            HasBarBackButton = !string.IsNullOrEmpty(connectedCar?.Fingerprint) && connectedCar.Supported == true;
            if (connectedCar == null)
            {
                // A missing car leaves an empty menu and skips the locator lookup.
                DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
                return;
            }
            // Awaited before the list is built, so the read and set commands created next can only
            // run after the locator lookup for this car has finished.
            await _customCodeDiagnosticServices.GetAllLocatorsAsync(connectedCar);

            InitCommandItems(connectedCar);
        }

        private void InitCommandItems(Car connectedCar)
        {
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();

            // Cars that fail the v6x check get an empty menu, and only the log line below runs.
            if (CustomCodeVersions.IsAtLeastCustomCodev6x(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                foreach (DiagnosticCommandItemModel command in GetCustomCodev6xCommands())
                    DiagnosticCommands.Add(command);
            }

            // Logs the localized command names as a JSON array, for example two entries for a car
            // that passes the v6x check.
            Logger.Info($"Available options: {JsonConvert.SerializeObject(DiagnosticCommands.Select(x => x.CommandName))}");
        }
        
        // READ ANTILAG STANDING RPM SETPOINT
        private async void ReadCommandAsync()
        {
            // This method is async void so it fits the parameterless callback that
            // TraceableCommand takes; the service result, success or error, is handed to the user
            // message popup.
            var result = await _customCodeDiagnosticServices.ReadAntilagStandingRpmSetpointAsync();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }
        
        // SET ANTILAG STANDING RPM SETPOINT
        private async Task SetCommandAsync(byte value)
        {
            var result = await _customCodeDiagnosticServices.SetAntilagStandingRpmSetpointAsync(value);
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }
        
        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev6xCommands()
        {
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Read_Action,
                Command = new TraceableCommand(ReadCommandAsync),
                CommandName = AppResources.Diagnostics_CustomCodeReadActiveValue_Label, 
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(AntilagConfigureStandingRpmSetpoint),
                CommandName = AppResources.Diagnostics_CustomCodeConfigure_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }

        private async void AntilagConfigureStandingRpmSetpoint()
        {
            int min = 1500;
            int max = 6000;
            int step = 100;

            // Enumerates every integer from 1500 to 6000 inclusive and keeps only the 100 RPM
            // steps: 1500, 1600, … 6000, which gives 46 labels such as "2500 RPM".
            string[] includedValues = Enumerable.Range(min, max - min + 1)
                .Where(i => (i - min) % step == 0) 
                .Select(x => $"{x} RPM")            
                .ToArray(); 
            
            // The chosen label has its " RPM" suffix removed before parsing. Any reply that does
            // not parse as an unsigned integer shows an error alert, and nothing is written.
            if (!uint.TryParse((await _userDialogs.ActionSheetAsync(AppResources.CustomCodeDiagnostics_SelectAntilagStandingRpmSetpoint,
                AppResources.Cancel, null, null, includedValues)).Replace(" RPM", ""), out uint result))
            {
                await _userDialogs.AlertAsync(AppResources.CustomCodeDiagnostics_FailedToParseUserInput, AppResources.Error,
                    AppResources.Ok);
                return;
            }
            
            // The device value is in hundreds of RPM, so 2500 becomes 25 and 6000 becomes 60;
            // every listed choice fits in a byte.
            await SetCommandAsync((byte)(result / 100));
        }
    }
}
