/*
 * Builds a diagnostics page for a switchable map in the connected car's custom code. It offers one
 * action that reads the active slot and five actions that select slots 0 to 4, each showing its
 * service result in a user message popup. On arrival the page fetches the connected car, decides
 * whether the back button shows and awaits the locator load from the diagnostic service. Only then
 * does it build the command list. The list stays empty when no car is connected or the installed
 * custom code is older than v6x. Every select action goes through SetCommandAsync with its slot
 * number.
 */
using DortaVan.Services;
using NLog;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Cars;
using DortaVan.ViewModels;
using DortaVan.Flasher.Services.Models;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.CustomCode;
using Newtonsoft.Json;
using System.Linq;
using DortaVan.Localization.Resources;
using DortaVan.Files;
using Xamarin.Essentials;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.CustomCode.Options;


namespace DortaVan.ViewModels
{
    public class SwitchableMapDiagnosticsPageViewModel : PageViewModel
    {
        private readonly ICustomCodeDiagnosticServices _customCodeDiagnosticServices;
        private readonly INavigationService _navigationService;
        private readonly IDCANService _dCANService;
        private readonly Acr.UserDialogs.IUserDialogs _userDialogs;

        private bool _hasBarBackButton;
        private ObservableCollection<DiagnosticCommandItemModel> _diagnosticCommands;
        /// <summary>
        /// Replaced with a new collection on each build rather than cleared, so the bound list
        /// changes through the setter.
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

        public SwitchableMapDiagnosticsPageViewModel(
            INavigationService navigationService,
            IDCANService dCANService,
            Acr.UserDialogs.IUserDialogs userDialogs,
            ICustomCodeDiagnosticServices customCodeDiagnosticServices)
        {
            _navigationService = navigationService;
            _dCANService = dCANService;
            _userDialogs = userDialogs;
            _customCodeDiagnosticServices = customCodeDiagnosticServices;

            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            var connectedCar = await _dCANService.GetConnectedCar();
            // True only when the car has a non-empty fingerprint and Supported is exactly true; a
            // null car gives false through the null-conditional.
            HasBarBackButton = !string.IsNullOrEmpty(connectedCar?.Fingerprint) && connectedCar.Supported ==
                               true;
            // Without a car the list is reset to empty, so items from an earlier visit do not
            // remain.
            if (connectedCar == null)
            {
                DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
                return;
            }


            // Awaited before InitCommandItems, so the slot commands appear only once the locator
            // call for this car has completed.
            await _customCodeDiagnosticServices.GetAllLocatorsAsync(connectedCar, true);


            InitCommandItems(connectedCar);
        }

        private void InitCommandItems(Flasher.Services.Models.Car connectedCar)
        {
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();

            // EcuMaster is read without a null check, so the connected car must carry one here.
            // Versions below v6x leave the list empty.
            if (CustomCode.CustomCodeVersions.IsAtLeastCustomCodev6x(connectedCar.EcuMaster
                .CustomCodeVersionInstalled))
                foreach (var cmd in GetCustomCodev6xCommands())
                    DiagnosticCommands.Add(cmd);
            

            // Logs the offered command names as a JSON array: six names when the version check
            // passes, an empty array otherwise.
            Logger.Info($"Available options: {JsonConvert.SerializeObject(DiagnosticCommands.Select(x => x.CommandName))}");
        }

        private async void ReadCommandAsync()
        {
            // The read result, whatever it is, goes straight into the popup.
            var result = await _customCodeDiagnosticServices.ReadSwitchableMapSlotAsync(true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                new UserMessageCommandResult(result));
        }

        private async Task SetCommandAsync(byte value)
        {
            // value is the slot index supplied by one of the select helpers, 0 through 4. Nothing
            // here checks its range before it reaches the service.
            var result = await _customCodeDiagnosticServices.SetSwitchableMapSlotAsync(value, true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                new UserMessageCommandResult(result));
        }

        #region [Command Items]

        /// <summary>
        /// Iterator: each enumeration creates fresh TraceableCommand instances. The order is read
        /// first, then slots 0 to 4 ascending, and the page lists them in that order.
        /// </summary>
        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev6xCommands()
        {
                yield return new DiagnosticCommandItemModel
                {
                    ActionName = AppResources.Diagnostics_Read_Action, 
                    Command = new TraceableCommand(ReadCommandAsync, nameof(ReadCommandAsync)),
                    CommandName = AppResources.Diagnostics_CustomCodeReadActiveValue_Label,
                    Icon = "menudiagnosticssmall.png"
                };
                // Each select item binds its own helper, so the SlotN label, the helper and the
                // value it sends must stay in step when slots are added or reordered.
                yield return new DiagnosticCommandItemModel
                {
                    ActionName = AppResources.Diagnostics_Select_Action, 
                    Command = new TraceableCommand(SwitchableMapSelectSlot0, nameof(SwitchableMapSelectSlot0)), 
                    CommandName = AppResources.Diagnostics_CustomCodeSlot0_Label,
                    Icon = "menudiagnosticssmall.png"
                };
                yield return new DiagnosticCommandItemModel
                {
                    ActionName = AppResources.Diagnostics_Select_Action, 
                    Command = new TraceableCommand(SwitchableMapSelectSlot1, nameof(SwitchableMapSelectSlot1)),
                    CommandName = AppResources.Diagnostics_CustomCodeSlot1_Label,
                    Icon = "menudiagnosticssmall.png"
                };
                yield return new DiagnosticCommandItemModel
                {
                    ActionName = AppResources.Diagnostics_Select_Action, 
                    Command = new TraceableCommand(SwitchableMapSelectSlot2, nameof(SwitchableMapSelectSlot2)),
                    CommandName = AppResources.Diagnostics_CustomCodeSlot2_Label,
                    Icon = "menudiagnosticssmall.png"
                };
                yield return new DiagnosticCommandItemModel
                {
                    ActionName = AppResources.Diagnostics_Select_Action, 
                    Command = new TraceableCommand(SwitchableMapSelectSlot3, nameof(SwitchableMapSelectSlot3)),
                    CommandName = AppResources.Diagnostics_CustomCodeSlot3_Label,
                    Icon = "menudiagnosticssmall.png"
                };
                yield return new DiagnosticCommandItemModel
                {
                    ActionName = AppResources.Diagnostics_Select_Action, 
                    Command = new TraceableCommand(SwitchableMapSelectSlot4, nameof(SwitchableMapSelectSlot4)),
                    CommandName = AppResources.Diagnostics_CustomCodeSlot4_Label,
                    Icon = "menudiagnosticssmall.png"
                };
            
        }

        #endregion

        #region [Aux]

        /// <summary>
        /// Slot helpers map one to one onto SetCommandAsync values: Slot0 sends 0 and so on, up to
        /// Slot4 sending 4.
        /// </summary>
        private async void SwitchableMapSelectSlot0()
        {
            await SetCommandAsync(0);
        }

        private async void SwitchableMapSelectSlot1()
        {
            await SetCommandAsync(1);
        }

        private async void SwitchableMapSelectSlot2()
        {
            await SetCommandAsync(2);
        }

        private async void SwitchableMapSelectSlot3()
        {
            await SetCommandAsync(3);
        }

        private async void SwitchableMapSelectSlot4()
        {
            // Slot 4 is the last slot offered by GetCustomCodev6xCommands.
            await SetCommandAsync(4);
        }

        #endregion
    }
}
