/*
 * Builds and runs the diagnostics menu for whichever car the DCAN service reports as connected. On
 * each navigation it looks up that car, fetches its purchases by fingerprint, sets whether the bar
 * back button shows, and rebuilds DiagnosticCommands. The list holds the free commands, plus a
 * custom code entry at the top and three restore/read entries at the bottom when the purchases
 * carry a flasher license. Most entries call a handler that runs one injected command under a
 * loading dialog, then reads its result with GetResult and shows it in a user message popup. Other
 * handlers pass a command object on to another page, or show a pending page and run an ECU read on
 * a background thread, sending the outcome back to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.ViewModels;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Diagnostics.Generic;
using DortaVan.Flasher.Commands.Diagnostics.Wastegate.Interfaces;
using DortaVan.Flasher.Commands.Diagnostics.Ignition.Interfaces;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// View model behind the diagnostics page; the page binds to DiagnosticCommands and
    /// HasBarBackButton, and all behaviour comes from the handlers wired into the command items.
    /// </summary>
    public class DiagnosticsPageViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Each injected command is kept for the life of the view model and reused on every tap;
        /// handlers call ExecuteAsync and then GetResult on the same instance, so the result read
        /// is the one left by the run just awaited.
        /// </summary>
        private readonly IClearDtcCommand _clearDtcCommand;
        private readonly IResetEcuCommand _resetEcuCommand;
        private readonly IResetFemCommand _resetFemCommand;
        private readonly IOpenExhaustFlapCommand _openExhaustFlapCommand;
        private readonly ICloseExhaustFlapCommand _closeExhaustFlapCommand;
        private readonly IAutoExhaustFlapCommand _autoExhaustFlapCommand;
        private readonly IOpenWastegateCommand _openWastegateCommand;
        private readonly ICloseWastegateCommand _closeWastegateCommand;
        private readonly IAutoWastegateCommand _autoWastegateCommand;
        private readonly ITestWastegateCommand _testWastegateCommand;
        private readonly IIgnitionOnCommand _ignitionOnCommand;
        private readonly IIgnitionOffCommand _ignitionOffCommand;
        private readonly IResetAdaptationCommand _resetAdaptationCommand;
        private readonly IRestoreBackupCommand _restoreBackupCommand;
        private readonly IRestoreCodingCommand _restoreCodingCommand;
        private readonly IReadModuleCommand _readModuleCommand;
        private readonly IReadPartialEcuCommand _readPartialEcuCommand;
        private readonly IReadEcuCalibrationCommand _readEcuCalibrationCommand;
        /// <summary>
        /// Source of the connected car; handlers query it again on every tap instead of caching the
        /// car from navigation time, so they see the car as it is at that moment.
        /// </summary>
        private readonly IDCANService _dCANService;
        private readonly IPurchaseService _carPurchasesAccessor;
        private readonly IFilesService _filesService;
        private readonly IAppContext _appContext;
        private readonly IUserDialogs _userDialogs;
        /// <summary>
        /// Held as a concrete type and placed directly into its menu item, so unlike the other
        /// entries it is not wrapped in a TraceableCommand and runs its own logic.
        /// </summary>
        private readonly ShareStockMapCommand _shareStockMapCommand;

        private bool _hasBarBackButton;
        /// <summary>
        /// Replaced with a new collection on each navigation instead of being cleared, so the
        /// setter's SetProperty call is what tells bindings to switch to the new list.
        /// </summary>
        private ObservableCollection<DiagnosticCommandItemModel> _diagnosticCommands;
        
        public ObservableCollection<DiagnosticCommandItemModel> DiagnosticCommands
        {
            get => _diagnosticCommands;
            private set => SetProperty(ref _diagnosticCommands, value);
        }

        /// <summary>
        /// Set only in OnNavigatedToAsync; see the rule there.
        /// </summary>
        public bool HasBarBackButton
        {
            get => _hasBarBackButton;
            private set => SetProperty(ref _hasBarBackButton, value);
        }

        /// <summary>
        /// Only stores dependencies; DiagnosticCommands starts as an empty collection, so the page
        /// shows no entries until OnNavigatedToAsync has filled it.
        /// </summary>
        public DiagnosticsPageViewModel(INavigationService navigationService, 
                                        IClearDtcCommand clearDtcCommand, 
                                        IResetEcuCommand resetEcuCommand, 
                                        IResetFemCommand resetFemCommand,
                                        IOpenExhaustFlapCommand openExhaustFlapCommand, 
                                        ICloseExhaustFlapCommand closeExhaustFlapCommand, 
                                        IAutoExhaustFlapCommand autoExhaustFlapCommand,
                                        IOpenWastegateCommand openWastegateCommand, 
                                        ICloseWastegateCommand closeWastegateCommand,
                                        IAutoWastegateCommand autoWastegateCommand, 
                                        ITestWastegateCommand testWastegateCommand,
                                        IIgnitionOnCommand ignitionOnCommand, 
                                        IIgnitionOffCommand ignitionOffCommand,
                                        IResetAdaptationCommand resetAdaptationCommand, 
                                        IRestoreBackupCommand restoreBackupCommand,
                                        IRestoreCodingCommand restoreCodingCommand,
                                        IReadModuleCommand readModuleCommand,
                                        IReadPartialEcuCommand readPartialEcuCommand,
                                        IReadEcuCalibrationCommand readEcuCalibrationCommand,
                                        IDCANService dCANService,
                                        IPurchaseService carPurchasesAccessor,
                                        IFilesService filesService,
                                        IAppContext appContext,
                                        IUserDialogs userDialogs,
                                        ShareStockMapCommand shareStockMapCommand)
        {
            _navigationService = navigationService;
            _clearDtcCommand = clearDtcCommand;
            _resetEcuCommand = resetEcuCommand;
            _resetFemCommand = resetFemCommand;
            _openExhaustFlapCommand = openExhaustFlapCommand;
            _closeExhaustFlapCommand = closeExhaustFlapCommand;
            _autoExhaustFlapCommand = autoExhaustFlapCommand;
            _openWastegateCommand = openWastegateCommand;
            _closeWastegateCommand = closeWastegateCommand;
            _autoWastegateCommand = autoWastegateCommand;
            _testWastegateCommand = testWastegateCommand;
            _ignitionOnCommand = ignitionOnCommand;
            _ignitionOffCommand = ignitionOffCommand;
            _resetAdaptationCommand = resetAdaptationCommand;
            _restoreBackupCommand = restoreBackupCommand;
            _restoreCodingCommand = restoreCodingCommand;
            _readModuleCommand = readModuleCommand;
            _readPartialEcuCommand = readPartialEcuCommand;
            _readEcuCalibrationCommand = readEcuCalibrationCommand;
            _dCANService = dCANService;
            _carPurchasesAccessor = carPurchasesAccessor;
            _filesService = filesService;
            _appContext = appContext;
            _userDialogs = userDialogs;
            _shareStockMapCommand = shareStockMapCommand;
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>();
        }

        /// <summary>
        /// Runs every time the page is shown, so the car, the purchases and the menu are recomputed
        /// on each visit instead of once per view model.
        /// </summary>
        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            var connectedCar = await _dCANService.GetConnectedCar();
            // With no connected car or an empty fingerprint, no purchase lookup is made and an
            // empty sequence is used, which leaves InitCommandItems with only the free commands.
            var carPurchases = !string.IsNullOrEmpty(connectedCar?.Fingerprint) 
                ? await _carPurchasesAccessor.GetPurchases(connectedCar.Fingerprint) 
                : Enumerable.Empty<InAppPurchase>();

            // True only when the car has a non-empty fingerprint and Supported compares equal to
            // true; the null-conditional check keeps a missing car from throwing here.
            HasBarBackButton = !string.IsNullOrEmpty(connectedCar?.Fingerprint) && connectedCar.Supported == true;
            InitCommandItems(carPurchases);
        }

        /// <summary>
        /// Builds a fresh menu in three bands: free commands in the middle, custom code entries at
        /// the top, and licensed commands at the bottom.
        /// </summary>
        private void InitCommandItems(IEnumerable<InAppPurchase> purchases)
        {
            // Enumerating GetFreeCommands here is what runs that iterator, so the
            // CanDoCalibrationBackup check inside it is evaluated at this moment.
            DiagnosticCommands = new ObservableCollection<DiagnosticCommandItemModel>(GetFreeCommands());
            // The two licensed groups are added only when HasFlasherLicense holds for the
            // purchases; otherwise the menu is just the free list.
            if (purchases.HasFlasherLicense())
            {
                // Insert(0) inside the loop puts each item ahead of the one before, so several
                // items would end up reversed: A then B yields B, A. With the single item yielded
                // today this only places it first.
                foreach (var customCodeFeatureDiagnosticCommand in GetCustomCodeFeatureDiagnosticCommands())
                {
                    DiagnosticCommands.Insert(0, customCodeFeatureDiagnosticCommand);
                }
                // Appended after the free commands, keeping the yielded order. Counting: 16 free
                // entries, plus 1 when calibration backup is allowed, plus 1 custom and 3
                // licensed, gives at most 21 entries.
                foreach (var flashLicenseCommand in GetFlasherLicenseCommands())
                {
                    DiagnosticCommands.Add(flashLicenseCommand);
                }
            }
        }

        /// <summary>
        /// Lazy iterator producing the free menu entries in display order; every entry is built new
        /// each time it is enumerated, so each navigation gets new command objects.
        /// </summary>
        private IEnumerable<DiagnosticCommandItemModel> GetFreeCommands()
        {
            // Each entry pairs localized action and label texts with an icon, and wraps its
            // handler in a TraceableCommand given the handler's name via nameof; renaming a
            // handler therefore changes that name too.
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_ReadModule_Action,
                Command = new TraceableCommand(ReadModule, nameof(ReadModule)),
                CommandName = AppResources.Diagnostics_ReadModule_Label,
                Icon = "readdtcsmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_ReadDtc_Action,
                Command = new TraceableCommand(ReadDtc, nameof(ReadDtc)),
                CommandName = AppResources.Diagnostics_ReadDtc_Label,
                Icon = "readdtcsmall.png"
            };
            
            // Uses the injected ShareStockMapCommand instance directly, so this entry shares one
            // command object across every rebuild of the menu.
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_DownloadStockMap_Action,
                Command = _shareStockMapCommand,
                CommandName = AppResources.Diagnostics_DownloadStockMap_Label,
                Icon = "readdtcsmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_ClearDtc_Action,
                Command = new TraceableCommand(ClearDtc, nameof(ClearDtc)),
                CommandName = AppResources.Diagnostics_ClearDtc_Label,
                Icon = "cleardtcsmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_OpenExhaustFlap_Action,
                Command = new TraceableCommand(OpenExhaustFlap, nameof(OpenExhaustFlap)),
                CommandName = AppResources.Diagnostics_OpenExhaustFlap_Label,
                Icon = "exhaustsmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_CloseExhaustFlap_Action,
                Command = new TraceableCommand(CloseExhaustFlap, nameof(CloseExhaustFlap)),
                CommandName = AppResources.Diagnostics_CloseExhaustFlap_Label,
                Icon = "exhaustsmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_AutoExhaustFlap_Action,
                Command = new TraceableCommand(AutoExhaustFlap, nameof(AutoExhaustFlap)),
                CommandName = AppResources.Diagnostics_AutoExhaustFlap_Label,
                Icon = "exhaustsmall.png"
            };

            // Unlike its neighbours, this entry's handler does not run its command;
            // ResetAdaptation hands the command to a separate page.
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_ResetAdaption_Action,
                Command = new TraceableCommand(ResetAdaptation, nameof(ResetAdaptation)),
                CommandName = AppResources.Diagnostics_ResetAdaption_Label,
                Icon = "resetadaptationsmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_ResetEcu_Action,
                Command = new TraceableCommand(ResetECU, nameof(ResetECU)),
                CommandName = AppResources.Diagnostics_ResetEcu_Label,
                Icon = "resetecusmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_ResetFem_Action,
                Command = new TraceableCommand(ResetFEM, nameof(ResetFEM)),
                CommandName = AppResources.Diagnostics_ResetFem_Label,
                Icon = "resetecusmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_IgnitionOn_Action,
                Command = new TraceableCommand(IgnitionOn, nameof(IgnitionOn)),
                CommandName = AppResources.Diagnostics_IgnitionOn_Label,
                Icon = "ignitionsmall.png"
            };
            
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_IgnitionOff_Action,
                Command = new TraceableCommand(IgnitionOff, nameof(IgnitionOff)),
                CommandName = AppResources.Diagnostics_IgnitionOff_Label,
                Icon = "ignitionsmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_OpenWastegate_Action,
                Command = new TraceableCommand(OpenWastegate, nameof(OpenWastegate)),
                CommandName = AppResources.Diagnostics_OpenWastegate_Label,
                Icon = "turbosmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_CloseWastegate_Action,
                Command = new TraceableCommand(CloseWastegate, nameof(CloseWastegate)),
                CommandName = AppResources.Diagnostics_CloseWastegate_Label,
                Icon = "turbosmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_AutoWastegate_Action,
                Command = new TraceableCommand(AutoWastegate, nameof(AutoWastegate)),
                CommandName = AppResources.Diagnostics_AutoWastegate_Label,
                Icon = "turbosmall.png"
            };

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_TestWastegate_Action,
                Command = new TraceableCommand(TestWastegate, nameof(TestWastegate)),
                CommandName = AppResources.Diagnostics_TestWastegate_Label,
                Icon = "turbosmall.png"
            };

            // Only entry in the free list that depends on app context; it is left out when
            // CanDoCalibrationBackup is false and appears last when present.
            if (_appContext.CanDoCalibrationBackup())
            {
                yield return new DiagnosticCommandItemModel
                {
                    ActionName = AppResources.Diagnostics_ReadEcuCalibration_Action,
                    Command = new TraceableCommand(ReadEcuCalibration, nameof(ReadEcuCalibration)),
                    CommandName = AppResources.Diagnostics_ReadEcuCalibration_Label,
                    Icon = "restorebackupsmall.png"
                };
            }
        }

        /// <summary>
        /// Licensed-only group placed at the top of the menu by InitCommandItems; it currently
        /// yields one entry that opens the custom code diagnostics page.
        /// </summary>
        private IEnumerable<DiagnosticCommandItemModel> GetCustomCodeFeatureDiagnosticCommands()
        {
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_CustomCodeFeatureDiagnostics_Action,
                Command = new TraceableCommand(CustomCodeFeatureDiagnostics, nameof(CustomCodeFeatureDiagnostics)),
                CommandName = AppResources.Diagnostics_CustomCodeFeatureDiagnostics_Label,
                Icon = "menudiagnosticssmall.png"
            };
        }

        /// <summary>
        /// Licensed-only group appended at the bottom in this order: restore coding, restore
        /// backup, read partial ECU.
        /// </summary>
        private IEnumerable<DiagnosticCommandItemModel> GetFlasherLicenseCommands()
        {
            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_RestoreCoding_Action,
                Command = new TraceableCommand(RestoreCoding, nameof(RestoreCoding)),
                CommandName = AppResources.Diagnostics_RestoreCoding_Label,
                Icon = "restorebackupsmall.png"
            };

			yield return new DiagnosticCommandItemModel
			{
				ActionName = AppResources.Diagnostics_RestoreBackup_Action,
				Command = new TraceableCommand(RestoreBackup, nameof(RestoreBackup)),
				CommandName = AppResources.Diagnostics_RestoreBackup_Label,
				Icon = "restorebackupsmall.png"
			};

            yield return new DiagnosticCommandItemModel
            {
                ActionName = AppResources.Diagnostics_ReadPartialEcu_Action,
                Command = new TraceableCommand(ReadPartialEcu, nameof(ReadPartialEcu)),
                CommandName = AppResources.Diagnostics_ReadPartialEcu_Label,
                Icon = "restorebackupsmall.png"
            };
        }

        /// <summary>
        /// Handlers are async void, so the menu command cannot await them; an exception not caught
        /// inside a handler surfaces on the synchronization context rather than to the caller.
        /// </summary>
        private async void CustomCodeFeatureDiagnostics()
        {
            await _navigationService.NavigateAsync(PageType.CustomCodeFeatureDiagnostics);
        }

        /// <summary>
        /// Reading DTCs happens on its own page, so this handler only navigates there.
        /// </summary>
        private async void ReadDtc()
        {
            await _navigationService.NavigateAsync(PageType.ReadDtc);
        }

        /// <summary>
        /// Pattern shared by the simple commands: the loading dialog's using block closes before
        /// the result is fetched, so the spinner is gone when the popup opens. If ExecuteAsync
        /// throws, the dialog is still disposed but no popup is shown.
        /// </summary>
        private async void ClearDtc()
        {
            using (_userDialogs.Loading(AppResources.ClearDtc_InProgress))
            {
                await _clearDtcCommand.ExecuteAsync();
            }

            // GetResult is read only after ExecuteAsync has finished; calling it earlier would
            // read whatever the command last held.
            var result = _clearDtcCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Same loading, execute, then popup sequence as ClearDtc, using the ECU reset command and
        /// its own in-progress text.
        /// </summary>
        private async void ResetECU()
        {
            using (_userDialogs.Loading(AppResources.ResetEcu_InProgress))
            {
                await _resetEcuCommand.ExecuteAsync();
            }

            var result = _resetEcuCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Same sequence as ClearDtc, for the FEM reset command.
        /// </summary>
        private async void ResetFEM()
        {
            using (_userDialogs.Loading(AppResources.ResetFem_InProgress))
            {
                await _resetFemCommand.ExecuteAsync();
            }

            var result = _resetFemCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Exhaust flap open, close and auto handlers each run their own command with the shared
        /// sequence; they differ only in the command and loading text.
        /// </summary>
        private async void OpenExhaustFlap()
        {
            using (_userDialogs.Loading(AppResources.OpenExhaustFlap_InProgress))
            {
                await _openExhaustFlapCommand.ExecuteAsync();
            }

            var result = _openExhaustFlapCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Same sequence, for the close exhaust flap command.
        /// </summary>
        private async void CloseExhaustFlap()
        {
            using (_userDialogs.Loading(AppResources.CloseExhaustFlap_InProgress))
            {
                await _closeExhaustFlapCommand.ExecuteAsync();
            }

            var result = _closeExhaustFlapCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Same sequence, for the auto exhaust flap command.
        /// </summary>
        private async void AutoExhaustFlap()
        {
            using (_userDialogs.Loading(AppResources.AutoExhaustFlap_InProgress))
            {
                await _autoExhaustFlapCommand.ExecuteAsync();
            }

            var result = _autoExhaustFlapCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Wastegate open, close, auto and test handlers follow the same sequence, each with its
        /// own command instance.
        /// </summary>
        private async void OpenWastegate()
        {
            using (_userDialogs.Loading(AppResources.OpenWastegate_InProgress))
            {
                await _openWastegateCommand.ExecuteAsync();
            }

            var result = _openWastegateCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Same sequence, for the close wastegate command.
        /// </summary>
        private async void CloseWastegate()
        {
            using (_userDialogs.Loading(AppResources.CloseWastegate_InProgress))
            {
                await _closeWastegateCommand.ExecuteAsync();
            }

            var result = _closeWastegateCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Same sequence, for the auto wastegate command.
        /// </summary>
        private async void AutoWastegate()
        {
            using (_userDialogs.Loading(AppResources.AutoWastegate_InProgress))
            {
                await _autoWastegateCommand.ExecuteAsync();
            }

            var result = _autoWastegateCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Same sequence, for the wastegate test command; the result popup appears only after the
        /// whole test call returns.
        /// </summary>
        private async void TestWastegate()
        {
            using (_userDialogs.Loading(AppResources.TestWastegate_InProgress))
            {
                await _testWastegateCommand.ExecuteAsync();
            }

            var result = _testWastegateCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Same sequence, for the ignition on command.
        /// </summary>
        private async void IgnitionOn()
        {
            using (_userDialogs.Loading(AppResources.IgnitionOn_InProgress))
            {
                await _ignitionOnCommand.ExecuteAsync();
            }

            var result = _ignitionOnCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }
        
        /// <summary>
        /// Same sequence, for the ignition off command.
        /// </summary>
        private async void IgnitionOff()
        {
            using (_userDialogs.Loading(AppResources.IgnitionOff_InProgress))
            {
                await _ignitionOffCommand.ExecuteAsync();
            }

            var result = _ignitionOffCommand.GetResult();
            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        /// <summary>
        /// Does not execute anything here; the reset adaptation command is passed as the navigation
        /// argument, leaving the ResetAdaptation page to decide when it runs.
        /// </summary>
        private async void ResetAdaptation()
        {
            var command = _resetAdaptationCommand;
            await _navigationService.NavigateAsync(PageType.ResetAdaptation, command);
        }

        /// <summary>
        /// Three-step gate before a backup restore: a car must be connected, its stock files must
        /// exist, and only then does the warning page open with the restore command attached.
        /// </summary>
        private async void RestoreBackup()
        {
            var connectedCar = await _dCANService.GetConnectedCar();
            // Without a connected car the user is told to select one and nothing else happens.
            if (connectedCar == null)
            {
                await _userDialogs.AlertAsync(AppResources.Flash_SelectCar, null, AppResources.Ok);
                return;
            }

            // The stock file lookup is keyed by the car's VIN, fingerprint and StockMap together,
            // so a change in any of them can make existing files count as missing.
            if (!await _filesService.Exists(connectedCar.VIN, connectedCar.Fingerprint, connectedCar.StockMap))
            {
                await _userDialogs.AlertAsync(AppResources.MissingStockFiles, null, AppResources.Ok);
                // When files are missing the user is sent to the feedback page with a prefilled
                // stock map support request after dismissing the alert, instead of going on to the
                // restore.
                var feedbackNavigationArgs = CreateFeedbackNavigationArgs();
                await  _navigationService.NavigateAsync(PageType.Feedback, feedbackNavigationArgs);
                return;
            }

            // The restore command is passed as ContinousCommand together with the restore warning
            // list, so the warning page receives both the warnings and the action to continue
            // with.
            var flashingCarPageNavigationArgs = new FlashingCarPageNavigationArgs
            {
                ContinousCommand = _restoreBackupCommand,
                WarningInfos = FlashingCarWarningInfo.GetWarningInfosForRestore()
            };

			await _navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, flashingCarPageNavigationArgs);
		}

		/// <summary>
		/// Unlike RestoreBackup, this handler checks neither the connected car nor stock files and
		/// shows no warning list; it goes straight to the flashing page with the coding restore
		/// command.
		/// </summary>
		private async void RestoreCoding(object obj)
        {
            var flashingCarPageNavigationArgs = new FlashingCarPageNavigationArgs
            {
                ContinousCommand = _restoreCodingCommand
            };
            
			await _navigationService.NavigateAsync(PageType.FlashingCar, flashingCarPageNavigationArgs);
        }
        
        /// <summary>
        /// Shows a pending page first, then runs the module read in the background; on success the
        /// pending page is expected to move on to the ReadModule page, on failure it offers a way
        /// back to Diagnostics.
        /// </summary>
        private async void ReadModule(object obj)
        {
            // Navigation is awaited before the work starts, so the pending page is in place before
            // any close message or popup can be raised.
            await _navigationService.NavigateAsync(PageType.Pending, new PendingPageNavigationArgs
            {
                Text = AppResources.ReadModule_InProgress,
                NextPage = PageType.ReadModule,
                BackPage = PageType.Diagnostics
            });
            
            // The read runs on a thread pool thread via Task.Run, which is why every navigation or
            // message below is posted back with Device.BeginInvokeOnMainThread.
            await Task.Run(async () =>
            {
                try
                {
                    await _readModuleCommand.ExecuteAsync();
                    var result = _readModuleCommand.GetResult();
                    // Only CommandResultType.Completed counts as success; any other result type
                    // goes to the error popup.
                    if (result.Result == CommandResultType.Completed)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Success is signalled by broadcasting a string-keyed MessagingCenter
                            // message with this view model as sender; the text must match exactly
                            // what the listener subscribes to.
                            MessagingCenter.Send<object>(this, "PendingPageCloseNavigationMessage");
                        });
                    }
                    else
                    {
                        // On failure the popup carries the command result together with the
                        // back-navigation message key, so closing it can route the user back.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                                new UserMessageCommandResult("PendingPageBackNavigationMessage", result));
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the read is logged and turned into an error result whose
                    // message is the exception type and text, for example an
                    // InvalidOperationException with message "boom" shows as
                    // "InvalidOperationException(boom)".
                    Logger.Error(ex, "Error!");
                    var result = new CommandResult
                    {
                        Message = $"{ex.GetType().Name}({ex.Message})",
                        Result = CommandResultType.Error
                    };

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                            new UserMessageCommandResult("PendingPageBackNavigationMessage", result));
                    });
                }
            });
        }

        /// <summary>
        /// Partial ECU read with guards run in order: a connected car is required, no ECU may be
        /// activated, and the user must confirm the warning; any failed guard returns before the
        /// pending page opens.
        /// </summary>
        private async void ReadPartialEcu(object obj)
        {
            var connectedCar = await _dCANService.GetConnectedCar();
            if (connectedCar == null)
            {
                // With no car, two alerts are shown one after the other: first the car selection
                // text, then the account permissions text.
                await _userDialogs.AlertAsync(AppResources.Flash_SelectCar, null, AppResources.Ok);
                await _userDialogs.AlertAsync(AppResources.ReadEcu_Error_Account_Permissions, null, AppResources.Ok);
                return;
            }

            if (connectedCar.AnyEcuActivated)
            {
                await _userDialogs.AlertAsync(AppResources.ReadEcu_Error_Activated, null, AppResources.Ok);
                return;
            }

            // ConfirmAsync returns false when Cancel is chosen, which aborts the read.
            if (!await _userDialogs.ConfirmAsync(AppResources.ReadEcu_Warning, null, AppResources.Ok, AppResources.Cancel))
            {
                return;
            }

            // NextPage and BackPage are both Diagnostics, so either outcome of the pending page
            // leads back to this menu.
            await _navigationService.NavigateAsync(PageType.Pending, new PendingPageNavigationArgs
            {
                Text = AppResources.ReadEcu_InProgress,
                NextPage = PageType.Diagnostics,
                BackPage = PageType.Diagnostics
            });
            
            await Task.Run(async () =>
            {
                try
                {
                    // Runs off the UI thread like ReadModule; results are posted back with
                    // BeginInvokeOnMainThread.
                    await _readPartialEcuCommand.ExecuteAsync();
                    var result = _readPartialEcuCommand.GetResult();
                    if (result.Result == CommandResultType.Completed)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // On success the command's message is replaced with the localized
                            // success text before the popup opens; this change is made inside the
                            // main thread callback.
                            result.Message = AppResources.ReadEcu_Success;
                            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                                new UserMessageCommandResult("PendingPageBackNavigationMessage", result));
                        });
                    }
                    else
                    {
                        // A non-completed result is replaced by a new error result with fixed
                        // text, so the command's own message and result type are not shown.
                        result = new CommandResult
                        {
                            Message = "Error reading ECU binary",
                            Result = CommandResultType.Error
                        };
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                                new UserMessageCommandResult("PendingPageBackNavigationMessage", result));
                        });
                    }

                }
                catch (Exception ex)
                {
                    // Exceptions become an error result in the same "Type(message)" form used by
                    // ReadModule.
                    Logger.Error(ex, "Error!");
                    var result = new CommandResult
                    {
                        Message = $"{ex.GetType().Name}({ex.Message})",
                        Result = CommandResultType.Error
                    };

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                            new UserMessageCommandResult("PendingPageBackNavigationMessage", result));
                    });
                }
            });
        }

        /// <summary>
        /// Same flow as ReadPartialEcu, but using the calibration read command; it appears in the
        /// menu only when CanDoCalibrationBackup allowed it.
        /// </summary>
        private async void ReadEcuCalibration(object obj)
        {
            var connectedCar = await _dCANService.GetConnectedCar();
            if (connectedCar == null)
            {
                // As in ReadPartialEcu, a missing car shows both the car selection and account
                // permissions alerts and stops.
                await _userDialogs.AlertAsync(AppResources.Flash_SelectCar, null, AppResources.Ok);
                await _userDialogs.AlertAsync(AppResources.ReadEcu_Error_Account_Permissions, null, AppResources.Ok);
                return;
            }

            // Developers skip both the activation check and the confirmation; everyone else passes
            // the same guards as ReadPartialEcu.
            if (!_appContext.IsDeveloper())
            {
                if (connectedCar.AnyEcuActivated)
                {
                    await _userDialogs.AlertAsync(AppResources.ReadEcu_Error_Activated, null, AppResources.Ok);
                    return;
                }

                if (!await _userDialogs.ConfirmAsync(AppResources.ReadEcu_Warning, null, AppResources.Ok, AppResources.Cancel))
                {
                    return;
                }
            }

            // Pending page goes back to Diagnostics on both paths, as with the partial read.
            await _navigationService.NavigateAsync(PageType.Pending, new PendingPageNavigationArgs
            {
                Text = AppResources.ReadEcu_InProgress,
                NextPage = PageType.Diagnostics,
                BackPage = PageType.Diagnostics
            });

            await Task.Run(async () =>
            {
                try
                {
                    // Executed on a thread pool thread; every popup below is posted back to the
                    // main thread.
                    await _readEcuCalibrationCommand.ExecuteAsync();
                    var result = _readEcuCalibrationCommand.GetResult();
                    if (result.Result == CommandResultType.Completed)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // Success text overrides the command's message, the same way as in the
                            // partial read.
                            result.Message = AppResources.ReadEcu_Success;
                            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                                new UserMessageCommandResult("PendingPageBackNavigationMessage", result));
                        });
                    }
                    else
                    {
                        // Failed reads show a fixed "Error reading ECU binary" message in place of
                        // the command's own result.
                        result = new CommandResult
                        {
                            Message = "Error reading ECU binary",
                            Result = CommandResultType.Error
                        };
                        Device.BeginInvokeOnMainThread( async () =>
                        {
                            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                                new UserMessageCommandResult("PendingPageBackNavigationMessage", result));
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and shown as "Type(message)", matching the other
                    // background reads.
                    Logger.Error(ex, "Error!");
                    var result = new CommandResult
                    {
                        Message = $"{ex.GetType().Name}({ex.Message})",
                        Result = CommandResultType.Error
                    };

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await _navigationService.NavigateToPopupAsync(PopupType.UserMessage,
                            new UserMessageCommandResult("PendingPageBackNavigationMessage", result));
                    });
                }
            });
        }

        /// <summary>
        /// Builds the feedback form used by RestoreBackup when stock files are missing; the subject
        /// tag marks it as a stock map support request, and the subject and message are fixed
        /// English texts rather than localized resources.
        /// </summary>
        private FeedbackPageNavigationArgs CreateFeedbackNavigationArgs()
        {
            return new FeedbackPageNavigationArgs()
            {
                SystemSubject = SystemFeedbackSubject.StockMapSupportRequest,
                Subject = "Stock files are missing",
                Message = "I would like to flash my ECU to full stock, but files are missing."
            };
        }
    }
}
