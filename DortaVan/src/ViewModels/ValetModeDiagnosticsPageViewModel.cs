/*
 * Builds a diagnostics page offering read, enable and disable actions for a valet mode setting in
 * the connected car's custom code. Each action shows its service result in a user message popup.
 * On arrival the page fetches the connected car, decides whether the back button shows and awaits
 * the locator load from the diagnostic service before building the list. The list is empty when no
 * car is connected or when the installed custom code is older than v71.
 */
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.ViewModels
{
    public class ValetModeDiagnosticsPageViewModel : PageViewModel
    {
        private readonly ICustomCodeDiagnosticServices _customCodeDiagnosticServices;
        private readonly INavigationService _navigationService;
        private readonly IDCANService _dCANService;
        private readonly Acr.UserDialogs.IUserDialogs _userDialogs;

        private bool _hasBarBackButton;
        /// <summary>
        /// Replaced with a new collection on each build rather than cleared, so the bound list
        /// changes through the setter.
        /// </summary>
        private ObservableCollection<DiagnosticCommandItemModel> _diagnosticCommands;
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

        public ValetModeDiagnosticsPageViewModel(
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


            // Awaited before InitCommandItems, so commands appear only once the locator call for
            // this car has completed.
            await _customCodeDiagnosticServices.GetAllLocatorsAsync(connectedCar, true);


            InitCommandItems(connectedCar);
        }

        private void InitCommandItems(Flasher.Services.Models.Car connectedCar)
        {
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();

            // The gate is v71, not the v6x check used for max cooling and switchable map.
            // EcuMaster is read without a null check, so the connected car must carry one.
            if (CustomCode.CustomCodeVersions.IsAtLeastCustomCodev71(connectedCar.EcuMaster
                .CustomCodeVersionInstalled))
                foreach (var cmd in GetCustomCodev71Commands())
                    DiagnosticCommands.Add(cmd);

            // Logs the offered command names as a JSON array; it is an empty array when the
            // version check fails.
            Logger.Info($"Available options: {JsonConvert.SerializeObject(DiagnosticCommands.Select(x => x.CommandName))}");
        }

        private async void ReadCommandAsync()
        {
            // Whatever the service returns is passed to the popup as is, so failures are shown the
            // same way as successes.
            var result = await _customCodeDiagnosticServices.ReadValetModeStatusAsync(true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                new UserMessageCommandResult(result));
        }

        private async Task SetCommandAsync(byte value)
        {
            // The byte comes from the enable and disable helpers and goes to the service
            // unchanged.
            var result = await _customCodeDiagnosticServices.SetValetModeStatusAsync(value, true, true);

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                new UserMessageCommandResult(result));
        }

        #region [Command Items]

        /// <summary>
        /// Iterator: each enumeration creates fresh TraceableCommand instances, in the order read,
        /// enable, disable.
        /// </summary>
        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev71Commands()
        {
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
                Command = new TraceableCommand(ValetModeEnable, nameof(ValetModeEnable)), 
                CommandName = AppResources.Diagnostics_CustomCodeEnable_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Select_Action, 
                Command = new TraceableCommand(ValetModeDisable, nameof(ValetModeDisable)),
                CommandName = AppResources.Diagnostics_CustomCodeDisable_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }

        #endregion

        #region [Aux]

        /// <summary>
        /// Enable writes 1 and disable writes 0, both through SetCommandAsync, so both end in the
        /// same popup.
        /// </summary>
        private async void ValetModeEnable()
        {
            await SetCommandAsync(1);
        }

        private async void ValetModeDisable()
        {
            await SetCommandAsync(0);
        }

        #endregion
    }
}
