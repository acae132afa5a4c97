/*
 * Builds the list of custom code diagnostic entries for the connected car and runs the entry the
 * user taps. On each navigation the car is fetched and the back button flag is derived from it.
 * InitCommandItems then fills DiagnosticCommands with each group whose version check passes on the
 * installed custom code, and only after that are the locators loaded, with HasOptionAvailable.
 * EEPROM read, save and, for developers, set-all entries are appended only when at least one
 * version-gated entry exists. Most entries open a dedicated diagnostic page, while the EEPROM
 * entries call the diagnostic service and show its result in a popup.
 */
using Acr.UserDialogs;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.ViewModels
{
    public class CustomCodeFeatureDiagnosticsPageViewModel : PageViewModel
    {
        /// <summary>
        /// Loads the locators for the connected car and performs the EEPROM read, set-all and save
        /// operations behind the EEPROM entries.
        /// </summary>
        private readonly ICustomCodeDiagnosticServices _customCodeDiagnosticServices;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Supplies the connected car on each navigation; the result may be null.
        /// </summary>
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Consulted only to decide whether the Set All EEPROM entry is yielded.
        /// </summary>
        private readonly IAppContext _appContext;
        private readonly IUserDialogs _userDialogs;

        private bool _hasBarBackButton;
        /// <summary>
        /// True only when the connected car has a non-empty fingerprint and its Supported value
        /// equals true; a null car gives false.
        /// </summary>
        public bool HasBarBackButton
        {
            get { return _hasBarBackButton; }
            private set { SetProperty(ref _hasBarBackButton, value); }
        }

        private bool _hasOptionAvailable;
        /// <summary>
        /// True when at least one version-gated entry was added; it ignores the EEPROM entries,
        /// which are appended only after this flag is set, and it is the value passed to
        /// GetAllLocatorsAsync.
        /// </summary>
        public bool HasOptionAvailable
        {
            get { return _hasOptionAvailable; }
            private set { SetProperty(ref _hasOptionAvailable, value); }
        }
        
        private ObservableCollection<DiagnosticCommandItemModel> _diagnosticCommands;
        /// <summary>
        /// Starts as an empty collection in the constructor so bindings never see null, and is
        /// replaced by a new instance through the private setter on each navigation rather than
        /// being cleared.
        /// </summary>
        public ObservableCollection<DiagnosticCommandItemModel> DiagnosticCommands
        {
            get { return _diagnosticCommands; }
            private set { SetProperty(ref _diagnosticCommands, value); }
        }

        #region Constructors

        public CustomCodeFeatureDiagnosticsPageViewModel(INavigationService navigationService,
                                                         IDCANService dCANService,
                                                         IAppContext appContext,
                                                         IUserDialogs userDialogs,
                                                         ICustomCodeDiagnosticServices customCodeDiagnosticServices)
        {
            _navigationService = navigationService;
            _dCANService = dCANService;
            _appContext = appContext;
            _userDialogs = userDialogs;

            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
            _customCodeDiagnosticServices = customCodeDiagnosticServices;
        }
        #endregion

        /// <summary>
        /// Runs on every arrival at the page, so the list and both flags always reflect the car
        /// connected at that moment.
        /// </summary>
        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // The car may be null here; the back bar button is then hidden and the list left
            // empty.
            var c = await _dCANService.GetConnectedCar();
            // Evaluated before the null check; with a null car the null-conditional makes
            // IsNullOrEmpty true, so the && short-circuits to false and c.Supported is never read.
            HasBarBackButton = !string.IsNullOrEmpty(c?.Fingerprint) && c.Supported == true;
            if (c == null)
            {
                // A fresh empty list and a false flag drop any entries left from an earlier car,
                // and the locator load is skipped.
                DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
                HasOptionAvailable = false;
                return;
            }
            // Must run before the locator load, because it sets HasOptionAvailable, which that
            // call receives.
            InitCommandItems(c);
            await _customCodeDiagnosticServices.GetAllLocatorsAsync(c, HasOptionAvailable);
        }

        /// <summary>
        /// Initialize the command category/list items
        /// </summary>
        /// <param name="connectedCar"></param>
        private void InitCommandItems(Flasher.Services.Models.Car connectedCar)
        {
            // Built anew so that a car with fewer passing version checks keeps no entries from a
            // previous visit.
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();

            // 6.x and above
            if (CustomCode.CustomCodeVersions.IsAtLeastCustomCodev6x(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                // The three checks are independent rather than else-if, so every group whose check
                // passes is appended, in the order 6.x, 7.0, 7.1; if all three pass, the list
                // holds 3 + 1 + 3 = 7 entries at this point.
                foreach (var c in GetCustomCodev6xCommands())
                    DiagnosticCommands.Add(c);
            }

            // 7.0 and above
            if (CustomCode.CustomCodeVersions.IsAtLeastCustomCodev7x(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                foreach (var c in GetCustomCodev70Commands())
                    DiagnosticCommands.Add(c);
            }

            // 7.1 and above
            if (CustomCode.CustomCodeVersions.IsAtLeastCustomCodev71(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                foreach (var c in GetCustomCodev71Commands())
                    DiagnosticCommands.Add(c);
            }

            // Logs only the version-gated entry names as a JSON array, because the EEPROM entries
            // are added afterward; with no gated entries it logs [].
            Logger.Info($"Available options: {Newtonsoft.Json.JsonConvert.SerializeObject(this.DiagnosticCommands.Select(x => x.CommandName))}");
            // Example: 7 gated entries give true, and then 2 EEPROM entries follow (3 for a
            // developer), 9 or 10 in all; zero gated entries give false, and the list stays empty.
            HasOptionAvailable = this.DiagnosticCommands.Any();
            if (HasOptionAvailable)
            {
                foreach (var c in GetEepromCommands())
                    DiagnosticCommands.Add(c);
            }

        }

        #region Diagnostic enumeration
        /// <summary>
        /// Iterator: each enumeration builds new items and commands, and each entry pairs a
        /// localized label and the Open action text with a handler, plus that handler's name for
        /// TraceableCommand.
        /// </summary>
        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev6xCommands()
        {
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Open_Action,
                Command = new TraceableCommand(SwitchableMapDiag, nameof(SwitchableMapDiag)),
                CommandName = AppResources.Diagnostics_SwitchableMapDiag_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Open_Action,
                Command = new TraceableCommand(BurbleDiag, nameof(BurbleDiag)),
                CommandName = AppResources.Diagnostics_BurbleDiag_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Open_Action,
                Command = new TraceableCommand(MaxCoolingDiag, nameof(MaxCoolingDiag)),
                CommandName = AppResources.Diagnostics_MaxCoolingDiag_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }

        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev70Commands()
        {
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Open_Action,
                Command = new TraceableCommand(AntilagDiag, nameof(AntilagDiag)),
                CommandName = AppResources.Diagnostics_AntilagDiag_Label,
                Icon = "menudiagnosticssmall.png"
            };


        }

        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodev71Commands()
        {
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Open_Action,
                Command = new TraceableCommand(EthanolOverrideDiag, nameof(EthanolOverrideDiag)),
                CommandName = AppResources.Diagnostics_EthanolOverrideDiag_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Open_Action,
                Command = new TraceableCommand(ExhaustFlapDiag, nameof(ExhaustFlapDiag)),
                CommandName = AppResources.Diagnostics_ExhaustFlapDiag_Label,
                Icon = "menudiagnosticssmall.png"
            };
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Open_Action,
                Command = new TraceableCommand(ValetModeDiag, nameof(ValetModeDiag)),
                CommandName = AppResources.Diagnostics_ValetModeDiag_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }

        /// <summary>
        /// Yields Read, then Set All only when the app context reports a developer, then Save,
        /// which fixes their order at the end of the list.
        /// </summary>
        private IEnumerable<DiagnosticCommandItemModel> GetEepromCommands()
        {
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Read_Action,
                Command = new TraceableCommand(ReadEepromCommandAsync, nameof(ReadEepromCommandAsync)),
                CommandName = AppResources.Diagnostics_ReadEeprom_Label,
                Icon = "menudiagnosticssmall.png"
            };
            if (_appContext.IsDeveloper())
            {
                yield return new DiagnosticCommandItemModel
                {
                    ActionName = AppResources.Diagnostics_Set_Action,
                    Command = new TraceableCommand(SetAllEepromCommandAsync, nameof(SetAllEepromCommandAsync)),
                    CommandName = AppResources.Diagnostics_SetAllEeprom_Label,
                    Icon = "menudiagnosticssmall.png"
                };
            }
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_Save_Action,
                Command = new TraceableCommand(SaveEepromCommandAsync, nameof(SaveEepromCommandAsync)),
                CommandName = AppResources.Diagnostics_SaveEeprom_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }
        #endregion

        #region Commands implementation

        #region Generic EEPROM commands

        /// <summary>
        /// Read the full EEPROM of the ECU and show the result in a popup
        /// </summary>
        private async void ReadEepromCommandAsync()
        {
            var res = await _customCodeDiagnosticServices.ReadAllEepromAsync();

            // The raw result is wrapped for the UserInfoBlock popup; Save below uses the
            // UserMessage popup and its own result wrapper instead.
            await _navigationService.NavigateToPopupAsync(PopupType.UserInfoBlock, new UserInfoBlockCommandResult(res));
        }

        /// <summary>
        /// Set the full EEPROM of the ECU and show the result in a popup
        /// </summary>
        private async void SetAllEepromCommandAsync()
        {
            var res = await _customCodeDiagnosticServices.SetAllEepromAsync();

            // Reachable only from the entry that GetEepromCommands yields when IsDeveloper is
            // true.
            await _navigationService.NavigateToPopupAsync(PopupType.UserInfoBlock, new UserInfoBlockCommandResult(res));
        }

        /// <summary>
        /// Save the EEPROM of the ECU and show the result in a popup
        /// </summary>
        private async void SaveEepromCommandAsync()
        {
            var res = await _customCodeDiagnosticServices.SaveEepromAsync();

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(res));
        }
        #endregion

        #region Diagnostic Pages

        /// <summary>
        /// Each page handler ignores its command argument and only navigates to its fixed page
        /// type; no car or locator data is passed along.
        /// </summary>
        private async void SwitchableMapDiag(object obj)
        {
            await _navigationService.NavigateAsync(PageType.SwitchableMapDiagnostics);
        }

        private async void BurbleDiag(object obj)
        {
            await _navigationService.NavigateAsync(PageType.BurbleDiagnostics);
        }

        private async void MaxCoolingDiag(object obj)
        {
            await _navigationService.NavigateAsync(PageType.MaxCoolinDiagnostics);
        }

        private async void AntilagDiag(object obj)
        {
            await _navigationService.NavigateAsync(PageType.AntilagDiagnostics);
        }

        private async void EthanolOverrideDiag(object obj)
        {
            await _navigationService.NavigateAsync(PageType.EthanolOverrideDiagnostics);
        }
        private async void ExhaustFlapDiag(object obj)
        {
            await _navigationService.NavigateAsync(PageType.ExhaustFlapDiagnostics);
        }
        private async void ValetModeDiag(object obj)
        {
            await _navigationService.NavigateAsync(PageType.ValetModeDiagnostics);
        }
        #endregion
        #endregion
    }
}
