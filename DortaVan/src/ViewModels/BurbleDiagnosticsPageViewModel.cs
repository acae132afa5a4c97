/*
 * Builds the burble diagnostics menu for the connected car and sends burble mode commands.
 * Navigation fetches the car, decides whether the back button shows, awaits the service's locator
 * lookup for that car, and then rebuilds the menu from the installed custom code version. Passing
 * the v6x check adds a read item and select items for slots 0 to 4, and passing the v71 check adds
 * slot 5. Each select callback writes its fixed slot number through SetCommandAsync. Both reads
 * and writes report the service result in a user message popup.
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
    public class BurbleDiagnosticsPageViewModel : PageViewModel
    {
        private readonly ICustomCodeDiagnosticServices _customCodeDiagnosticServices;
        private readonly INavigationService _navigationService;
        private readonly IDCANService _dCANService;
        private readonly IUserDialogs _userDialogs;

        private bool _hasBarBackButton;
        private ObservableCollection<DiagnosticCommandItemModel> _diagnosticCommands;

        public ObservableCollection<DiagnosticCommandItemModel> DiagnosticCommands
        {
            get => _diagnosticCommands;
            // The list is replaced on every navigation instead of being cleared, so the view
            // always sees a new collection through SetProperty.
            private set => SetProperty(ref _diagnosticCommands, value);
        }
        
        public bool HasBarBackButton
        {
            get => _hasBarBackButton;
            private set => SetProperty(ref _hasBarBackButton, value);
        }

        public BurbleDiagnosticsPageViewModel(INavigationService navigationService,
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
            // true; for a null car the null-conditional makes the first test fail.
            HasBarBackButton = !string.IsNullOrEmpty(connectedCar?.Fingerprint) && connectedCar.Supported == true;
            if (connectedCar == null)
            {
                // Without a connected car the menu is emptied and the locator lookup is never
                // called.
                DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
                return;
            }
            // Awaited first, so the commands built below are created only after the locator lookup
            // for this car completes.
            await _customCodeDiagnosticServices.GetAllLocatorsAsync(connectedCar);

            InitCommandItems(connectedCar);
        }

        private void InitCommandItems(Car connectedCar)
        {
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();

            // The two version checks are independent. A version passing both gets the six v6x
            // items followed by the slot 5 item, while one passing neither gets an empty menu.
            if (CustomCodeVersions.IsAtLeastCustomCodev6x(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                foreach (DiagnosticCommandItemModel command in GetCustomCodev6xCommands())
                    DiagnosticCommands.Add(command);
            }

            if (CustomCodeVersions.IsAtLeastCustomCodev71(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                foreach (DiagnosticCommandItemModel command in GetCustomCodev71Commands())
                    DiagnosticCommands.Add(command);
            }

            // Records the resulting command names as a JSON array, for example seven names when
            // both checks pass.
            Logger.Info($"Available options: {JsonConvert.SerializeObject(DiagnosticCommands.Select(x => x.CommandName))}");
        }

        // READ BURBLE MODE
        private async void ReadCommandAsync()
        {
            // This method is async void so TraceableCommand can call it as a parameterless
            // callback; whatever the service returns, success or error, is shown in the popup.
            CommandResult result = await _customCodeDiagnosticServices.ReadBurbleStatusAsync();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        // SET BURBLE MODE
        private async Task SetCommandAsync(byte value)
        {
            // The value is the slot index passed by the BurbleSelectSlot callbacks, from 0 to 5.
            var result = await _customCodeDiagnosticServices.SetBurbleStatusAsync(value);
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev6xCommands()
        {

            // Yields the read item first and then one select item for each of slots 0 to 4, six in
            // all; items are produced lazily as InitCommandItems enumerates them.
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
                Command = new TraceableCommand(BurbleSelectSlot0),
                CommandName = AppResources.Diagnostics_CustomCodeSlot0_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(BurbleSelectSlot1),
                CommandName = AppResources.Diagnostics_CustomCodeSlot1_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(BurbleSelectSlot2),
                CommandName = AppResources.Diagnostics_CustomCodeSlot2_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(BurbleSelectSlot3),
                CommandName = AppResources.Diagnostics_CustomCodeSlot3_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(BurbleSelectSlot4),
                CommandName = AppResources.Diagnostics_CustomCodeSlot4_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }

        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev71Commands()
        {
            // Only slot 5 is produced here, and it is appended after the v6x items.
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action,
                Command = new TraceableCommand(BurbleSelectSlot5),
                CommandName = AppResources.Diagnostics_CustomCodeSlot5_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }

        /// <summary>
        /// Each slot callback is a parameterless async void wrapper that TraceableCommand can
        /// invoke, and it fixes one slot number; this one sends 0.
        /// </summary>
        private async void BurbleSelectSlot0()
        {
            await SetCommandAsync(0);
        }
        
        private async void BurbleSelectSlot1()
        {
            await SetCommandAsync(1);
        }
        
        private async void BurbleSelectSlot2()
        {
            await SetCommandAsync(2);
        }
        
        private async void BurbleSelectSlot3()
        {
            await SetCommandAsync(3);
        }
        
        private async void BurbleSelectSlot4()
        {
            await SetCommandAsync(4);
        }
        
        private async void BurbleSelectSlot5()
        {
            // Slot 5 can only be reached from the menu when the v71 check passes.
            await SetCommandAsync(5);
        }
    }
}
