/*
 * Drives the "my car" screen: it loads the connected car from the DCAN service, derives display
 * text and visibility flags from that car's ECU state, flash history, purchases and compatibility
 * data, and routes the main flash button to one of several flows. OnNavigatedToAsync is the entry
 * point, and every other method reads the ConnectedCar it sets first. The Flash command checks, in
 * order, region support, required app upgrade, VIN/fingerprint mismatch and the car's nullable
 * Supported state. From there it either goes on to the flashing steps or first fetches car info
 * and map files online. FlashFullStock and LoggerPage are separate entry points, and all three
 * long-running commands share the IsBusy flag so only one runs at a time. Context-menu entries are
 * rebuilt on each navigation as a label-to-action dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.CustomCode;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.AppFiles;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.Rating;
using DortaVan.Helpers;
using DortaVan.Localization.Resources;
using DortaVan.Logging;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Holds per-page state as bindable properties; most setters are private, so the view only
    /// reads them and everything is recomputed from ConnectedCar by the Update* methods.
    /// </summary>
    public class MyCarPageViewModel : PageViewModel, IContextOptionsViewModel
    {
        private readonly IPicturePicker _picturePicker;
        private readonly ICarsService _carsService;
        private readonly ICarCompatabilityService _carCompatabilityService;
        private readonly IMediaService _mediaService;
        private readonly IPurchaseService _inAppPurchasesPurchasesAccessor;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly IAppContext _appContext;
        private readonly IFilesService _filesService;
        private readonly IFlashHistoryService _flashHistoryService;
        private readonly IRateAppService _rateAppService;
        private readonly IUserDialogs _userDialogs;
        /// <summary>
        /// Every registered app file provider; ShowMissingAppFilesWarning checks all of them, and
        /// LoggerPage checks only the one whose type is Logger.
        /// </summary>
        private readonly IEnumerable<IAppFileProvider> _appFileProviders;
        private readonly IDCANService _dCANService;
        private readonly INavigationService _navigationService;
        private readonly IRestoreBackupCommand _restoreBackupCommand;

        /// <summary>
        /// The car every method works on; it is replaced wholesale by InitializeConnectedCar,
        /// UpdateCarInfoOnline and FlashFullStock, so derived properties are stale until the
        /// Update* methods run again.
        /// </summary>
        private Car _connectedCar;

        private string _buttonText;
        private string _customCodeText;
        private string _engineString;
        private string _customBinaryText;
        private string _stageTypeText;
        private string _otsMapText;
        private string _userCarName;

        private StageType? _currentStage;

        private bool _customCodeUpdateAvailable;
        private bool _changesetUpdateAvailable;

        private bool _showLastFlashedOtsMap;
        private bool _showSwitchableMapSlotInfo;
        private bool _isActive;
        private bool _thirdPartyUnlock;
        private string _thirdPartyUnlockInfo;
        private bool _contextButtonVisible;
        private bool _emergencyMode;
        private bool _customBinaryVisible;

        private bool _showEngineStrings;
        private bool _showEngineDetailsStrings;
        private bool _showIsBtldPatchUnknown;
        private bool _showUnlockStatus;
        private bool _informUserIfUpdateIsRequired;

        /// <summary>
        /// Starts as an empty dictionary so the view can bind to it before InitContextOptions
        /// replaces it on navigation.
        /// </summary>
        private Dictionary<string, Action> _contextOptions = new Dictionary<string, Action>();

        private ImageSource _carPicture;
        private string _switchableMapsSlotDescriptionList;
        /// <summary>
        /// Set by UpdateCurrentCustomCode from the newest non-deprecated overview and used both for
        /// the update comparison and to build the once-only preference key in
        /// ShowCustomCodeUpdateAvailable.
        /// </summary>
        private string _latestCustomCodeVersion;

        public ICommand FlashCommand { get; }
        public ICommand FlashFullStockCommand { get; }
        public ICommand LoggerPageCommand { get; }
        public ICommand OpenGalleryCommand { get; }
        public ICommand EnterUserCarNameCommand { get; }
        public ICommand DisplaySwitchableMapsSlotDescriptionListCommand { get; }

        public ImageSource CarPicture
        {
            get => _carPicture;
            set => SetProperty(ref _carPicture, value);
        }

        public Car ConnectedCar
        {
            get => _connectedCar;
            private set => SetProperty(ref _connectedCar, value);
        }

        public Dictionary<string, Action> ContextOptions
        {
            get => _contextOptions;
            private set => SetProperty(ref _contextOptions, value);
        }

        public string ButtonText
        {
            get => _buttonText;
            private set => SetProperty(ref _buttonText, value);
        }

        public string CustomCodeText
        {
            get => _customCodeText;
            private set => SetProperty(ref _customCodeText, value);
        }

        public string EngineString
        {
            get => _engineString;
            private set => SetProperty(ref _engineString, value);
        }

        public string CustomBinaryText
        {
            get => _customBinaryText;
            private set => SetProperty(ref _customBinaryText, value);
        }

        public string StageTypeText
        {
            get => _stageTypeText;
            private set => SetProperty(ref _stageTypeText, value);
        }

        public string OtsMapText
        {
            get => _otsMapText;
            private set => SetProperty(ref _otsMapText, value);
        }

        public string UserCarName
        {
            get => _userCarName;
            private set => SetProperty(ref _userCarName, value);
        }

        public StageType? CurrentStage
        {
            get => _currentStage;
            private set => SetProperty(ref _currentStage, value);
        }

        public bool CustomCodeUpdateAvailable
        {
            get => _customCodeUpdateAvailable;
            private set => SetProperty(ref _customCodeUpdateAvailable, value);
        }

        public bool ChangesetUpdateAvailable
        {
            get => _changesetUpdateAvailable;
            private set => SetProperty(ref _changesetUpdateAvailable, value);
        }

        public bool ShowLastFlashedOtsMap
        {
            get => _showLastFlashedOtsMap;
            private set => SetProperty(ref _showLastFlashedOtsMap, value);
        }

        public bool ShowSwitchableMapSlotInfo
        {
            get => _showSwitchableMapSlotInfo;
            private set => SetProperty(ref _showSwitchableMapSlotInfo, value);
        }

        public string SwitchableMapsSlotDescriptionList
        {
            get => _switchableMapsSlotDescriptionList;
            private set => SetProperty(ref _switchableMapsSlotDescriptionList, value);
        }

        public bool IsActive
        {
            get => _isActive;
            private set => SetProperty(ref _isActive, value);
        }

        public bool ThirdPartyUnlock
        {
            get => _thirdPartyUnlock;
            private set => SetProperty(ref _thirdPartyUnlock, value);
        }

        public string ThirdPartyUnlockInfo
        {
            get => _thirdPartyUnlockInfo;
            private set => SetProperty(ref _thirdPartyUnlockInfo, value);
        }

        public bool EmergencyMode
        {
            get => _emergencyMode;
            private set => SetProperty(ref _emergencyMode, value);
        }

        public bool CustomBinaryVisible
        {
            get => _customBinaryVisible;
            private set => SetProperty(ref _customBinaryVisible, value);
        }

        public bool ShowEngineStrings
        {
            get => _showEngineStrings;
            private set => SetProperty(ref _showEngineStrings, value);
        }

        public bool ShowEngineDetailsStrings
        {
            get => _showEngineDetailsStrings;
            private set => SetProperty(ref _showEngineDetailsStrings, value);
        }

        public bool ShowIsBtldPatchUnknown
        {
            get => _showIsBtldPatchUnknown;
            private set => SetProperty(ref _showIsBtldPatchUnknown, value);
        }

        public bool ShowUnlockStatus
        {
            get => _showUnlockStatus;
            private set => SetProperty(ref _showUnlockStatus, value);
        }

        /// <summary>
        /// Gate for the upgrade popup in Flash: reset to true on every navigation and cleared by
        /// ShowAppUpgradePopupInfo, so within one visit the popup blocks only the first tap and a
        /// later tap goes on to the next checks.
        /// </summary>
        public bool InformUserIfUpdateIsRequired
        {
            get => _informUserIfUpdateIsRequired;
            private set => SetProperty(ref _informUserIfUpdateIsRequired, value);
        }

        public bool ContextButtonVisible
        {
            get => _contextButtonVisible;
            private set => SetProperty(ref _contextButtonVisible, value);
        }

        /// <summary>
        /// Only stores the injected services and builds commands; no car data is read here, because
        /// the car is loaded later in OnNavigatedToAsync.
        /// </summary>
        public MyCarPageViewModel(IDCANService dCANService,
            INavigationService navigationService,
            IPicturePicker picturePicker,
            ICarsService carsService,
            ICarCompatabilityService carCompatabilityService,
            IMediaService mediaService,
            IPurchaseService inAppPurchasesPurchasesAccessor,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            IRestoreBackupCommand restoreBackupCommand,
            IAppContext appContext,
            IFilesService filesService,
            IFlashHistoryService flashHistoryService,
            IRateAppService rateAppService,
            IUserDialogs userDialogs,
            IEnumerable<IAppFileProvider> appFileProviders)
        {
            _picturePicker = picturePicker;
            _dCANService = dCANService;
            _carsService = carsService;
            _carCompatabilityService = carCompatabilityService;
            _mediaService = mediaService;
            _inAppPurchasesPurchasesAccessor = inAppPurchasesPurchasesAccessor;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _filesService = filesService;
            _flashHistoryService = flashHistoryService;
            _rateAppService = rateAppService;
            _userDialogs = userDialogs;
            _appFileProviders = appFileProviders;
            _appContext = appContext;
            _navigationService = navigationService;

            _restoreBackupCommand = restoreBackupCommand;

            // Each command wraps a method together with its name; Flash, FlashFullStock,
            // PickAndSetCarPictureAsync, EnterUserCarName, LoggerPage and
            // DisplaySwitchableMapsSlotDescriptionList are async void, so exceptions they don't
            // catch themselves are not returned to the command.
            FlashCommand = new TraceableCommand(Flash, nameof(Flash));
            FlashFullStockCommand = new TraceableCommand(FlashFullStock, nameof(FlashFullStock));
            LoggerPageCommand = new TraceableCommand(LoggerPage, nameof(LoggerPage));
            OpenGalleryCommand = new TraceableCommand(PickAndSetCarPictureAsync, nameof(PickAndSetCarPictureAsync));
            EnterUserCarNameCommand = new TraceableCommand(EnterUserCarName, nameof(EnterUserCarName));
            // Bundled placeholder image shown until LoadCarPictureAsync finds a stored picture for
            // the car.
            CarPicture = ImageSource.FromFile("mycar_1artwork.png");
            DisplaySwitchableMapsSlotDescriptionListCommand =
                new TraceableCommand(DisplaySwitchableMapsSlotDescriptionList, nameof(DisplaySwitchableMapsSlotDescriptionList));
        }

        /// <summary>
        /// Refreshes every displayed value in a fixed order, then shows one-time warnings only when
        /// arriving from the Pending page.
        /// </summary>
        public override async Task OnNavigatedToAsync(PageType previousPage, object arg = null)
        {
            // Must run first: every later step dereferences ConnectedCar, and InitContextOptions
            // reads its fingerprint.
            await InitializeConnectedCar();
            await InitContextOptions();

            // Re-arms the upgrade popup for this visit; see InformUserIfUpdateIsRequired.
            InformUserIfUpdateIsRequired = true;
            // Runs before the unlock, button and stage updates because it can change ECU unlock
            // and activation flags and save the car.
            await CheckThirdPartyUnlockStatus();
            UpdateButtonText();
            UpdateContextButtonVisibility();
            UpdateBtldPatchOptions();
            await UpdateCurrentCustomCode();
            UpdateEngineString();
            UpdateShowUnlockStatus();
            // Also computes ChangesetUpdateAvailable, which ShowChangesetUpdateAvailable below
            // depends on.
            await UpdateCurrentStage();
            LoadUserCarName();
            await LoadCarPictureAsync();

            // The four warnings run one after another, so each alert is dismissed before the next
            // is shown.
            if (previousPage == PageType.Pending)
            {
                await ShowMissingAppFilesWarning();
                await ShowEngineCodeWarning();
                await ShowChangesetUpdateAvailable();
                await ShowMissingFlashHistoryItemWarning();
            }
        }

        /// <summary>
        /// Reloads the car from the DCAN service; if none is connected but a previously shown car
        /// exists, asks the service to switch back to that fingerprint and loads it again, so the
        /// page keeps its car across navigations.
        /// </summary>
        private async Task InitializeConnectedCar()
        {
            var connectedCar = await _dCANService.GetConnectedCar();

            // On the first visit ConnectedCar is still null, so a null result from the service
            // stays null.
            if (connectedCar == null)
            {
                if (!string.IsNullOrEmpty(ConnectedCar?.Fingerprint))
                {
                    _dCANService.ChangeConnectedCar(ConnectedCar.Fingerprint);
                    connectedCar = await _dCANService.GetConnectedCar();
                    // Logs the fingerprint of the previously shown car, because ConnectedCar is
                    // only replaced on the next line.
                    Logger.Info("Restoring connected car {fingerprint}", ConnectedCar.Fingerprint);
                }
            }

            ConnectedCar = connectedCar;
        }

        /// <summary>
        /// Only when some ECU has the new bootloader security and an unknown patch state, it asks
        /// the owner whether the ECU was unlocked by a third party, updates both ECUs from the
        /// answer and saves the car; in every case IsActive is then taken from the car's activation
        /// state.
        /// </summary>
        private async Task CheckThirdPartyUnlockStatus()
        {
            if (ConnectedCar.AnyEcuHasNewBtldSecurity && ConnectedCar.AnyEcuHasBtldPatchUnknown)
            {
                Logger.Info("Btld patch unknown and ECU has higher security! Informing user...");

                var promptUnlockStatus = AppResources.MyCar_Prompt3rdPartyUnlockStatus;

                // The question wording depends on whether any ECU requires the alternative unlock
                // type checked by AnyEcuReqiresFemtoUnlock.
                if (ConnectedCar.AnyEcuReqiresFemtoUnlock)
                {
                    promptUnlockStatus = AppResources.MyCar_PromptFemtoUnlockStatus;
                }

                var ownerConfirmed = await _userDialogs.ConfirmAsync(
                    promptUnlockStatus,
                    null,
                    AppResources.Yes,
                    AppResources.No);

                if (ownerConfirmed)
                {
                    Logger.Info("User accepted risky business! Message: {promptUnlockStatus}", promptUnlockStatus);

                    // The chained assignment sets both the master ECU flag and the page's
                    // ThirdPartyUnlock property to true.
                    ConnectedCar.EcuMaster.ThirdPartyUnlock = ThirdPartyUnlock = true;
                    ConnectedCar.EcuMaster.IsBtldPatchUnknown = false;
                    ConnectedCar.EcuMaster.IsActive = true;

                    // When RenvaTorHelper accepts the master's bootctrl version for the car's ECU
                    // architecture, the master is also marked with the alternative unlock and a
                    // fixed unlock label.
                    if (RenvaTorHelper.SupportedBootctrlVersions(ConnectedCar.EcuMaster.BootctrlVersion, ConnectedCar.EcuArchitecture, true))
                    {
                        ConnectedCar.EcuMaster.FemtoUnlock = true;
                        ConnectedCar.EcuMaster.ThirdPartyUnlockName = "FEMTO";
                    }

                    // The slave ECU is optional; when it exists it gets the same flags as the
                    // master, with its own bootctrl version checked.
                    if (ConnectedCar.EcuSlave != null)
                    {
                        ConnectedCar.EcuSlave.ThirdPartyUnlock = true;
                        ConnectedCar.EcuSlave.IsBtldPatchUnknown = false;
                        ConnectedCar.EcuSlave.IsActive = true;

                        if (RenvaTorHelper.SupportedBootctrlVersions(ConnectedCar.EcuSlave.BootctrlVersion, ConnectedCar.EcuArchitecture, true))
                        {
                            ConnectedCar.EcuSlave.FemtoUnlock = true;
                            ConnectedCar.EcuSlave.ThirdPartyUnlockName = "FEMTO";
                        }
                    }

                    await _userDialogs.AlertAsync(
                        AppResources.MyCar_Prompt3rdPartyUnlockStatus_Confirmed,
                        AppResources.Flash_Precheck_UnknownBTLD_Title,
                        AppResources.Ok);
                }
                else
                {
                    // A "No" answer marks both ECUs inactive, but leaves the unknown patch and
                    // unlock flags as they are.
                    Logger.Info("User not certain of unlock! Message: {promptUnlockStatus}", promptUnlockStatus);

                    ConnectedCar.EcuMaster.IsActive = false;

                    if (ConnectedCar.EcuSlave != null)
                    {
                        ConnectedCar.EcuSlave.IsActive = false;
                    }

                    await _userDialogs.AlertAsync(
                        AppResources.MyCar_Prompt3rdPartyUnlockStatus_Denied,
                        AppResources.Flash_Precheck_UnknownBTLD_Title,
                        AppResources.Ok);
                }

                // Both answers change ECU flags, so the car is saved on either branch.
                await _carsService.SaveCarAsync(ConnectedCar);
            }

            // Runs even when no prompt was shown, so IsActive always mirrors the saved activation
            // state.
            IsActive = ConnectedCar.Activated;
        }

        /// <summary>
        /// Returns true only when the car's support status is known and at least one app file
        /// provider cannot read its file; ExecuteCarSupportedFlow uses that result to redirect to
        /// the sync page.
        /// </summary>
        private async Task<bool> ShowMissingAppFilesWarning()
        {
            if (ConnectedCar.Supported.HasValue)
            {
                var anyAppFileMissing = _appFileProviders.Any(x => !x.CanRead());

                if (anyAppFileMissing)
                {
                    await _userDialogs.AlertAsync(AppResources.FlashCarStepsManagerPage_MissingAppFilesWarning, null, AppResources.Ok);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Warns only when the engine code is empty and no ECU is in boot mode, since a car in boot
        /// mode is not expected to report it.
        /// </summary>
        private async Task ShowEngineCodeWarning()
        {
            if (string.IsNullOrEmpty(ConnectedCar.EngineCode) && !ConnectedCar.AnyEcuInBootMode)
            {
                await _userDialogs.AlertAsync(AppResources.FlashCarStepsManagerPage_MissingEngineCodeWarning, null, AppResources.Ok);
            }
        }

        /// <summary>
        /// Checks that the car's recorded last successful flash still exists in the stored flash
        /// history for its fingerprint.
        /// </summary>
        private async Task ShowMissingFlashHistoryItemWarning()
        {
            // There is nothing to verify when the car has no recorded item or its support status
            // is still unknown.
            if (string.IsNullOrEmpty(ConnectedCar.LastSucceddedFlashHistoryItemId) ||
                !ConnectedCar.Supported.HasValue)
            {
                return;
            }

            var flashHistory = await _flashHistoryService.GetFlashHistory(ConnectedCar.Fingerprint);

            // Matching is by item Id only; an empty history gives false and triggers the warning.
            var isFlashHistoryItemExisting = flashHistory.Any(x => x.Id == ConnectedCar.LastSucceddedFlashHistoryItemId);

            if (!isFlashHistoryItemExisting)
            {
                await _userDialogs.AlertAsync(AppResources.FlashCarStepsManagerPage_MissingFlashHistoryItemWarning, null, AppResources.Ok);
            }
        }

        /// <summary>
        /// Shows the custom-code update notice at most once per latest version, and never for cars
        /// whose ECUs require the alternative unlock.
        /// </summary>
        private async Task ShowCustomCodeUpdateAvailable()
        {
            if (ConnectedCar.AnyEcuReqiresFemtoUnlock)
            {
                return;
            }

            // The key includes the latest version, so a newer release shows the notice again; for
            // example version "3.2" gives "ShowCustomCodeUpdateAvailable-3.2-shown", and a null
            // version leaves an empty segment between the dashes.
            var key = "ShowCustomCodeUpdateAvailable-" + _latestCustomCodeVersion + "-shown";

            // The preference is written before the alert is awaited, so the notice counts as shown
            // even if the dialog is not finished.
            if (CustomCodeUpdateAvailable && !Preferences.Get(key, false))
            {
                Preferences.Set(key, true);

                await _userDialogs.AlertAsync(AppResources.MyCarPage_CustomCodeUpdateAvailable, null, AppResources.Ok);
            }
        }

        private async Task ShowChangesetUpdateAvailable()
        {
            if (ChangesetUpdateAvailable)
            {
                await _userDialogs.AlertAsync(AppResources.MyCarPage_OtsMapUpdateAvailable, null, AppResources.Ok);
            }
        }

        /// <summary>
        /// Prompts for a display name prefilled with the current one, and saves only a non-empty
        /// name confirmed with OK.
        /// </summary>
        private async void EnterUserCarName()
        {
            var promptResult = await _userDialogs.PromptAsync(new PromptConfig
            {
                InputType = InputType.Name,
                OkText = AppResources.Ok,
                Title = AppResources.MyCar_PromptUserCarName,
                Text = ConnectedCar.UserCarName
            });

            if (promptResult.Ok && !string.IsNullOrEmpty(promptResult.Text))
            {
                Logger.Info("User entered a new car name: '{car.UserCarName}' -> '{promptResult.Value}'", ConnectedCar.UserCarName, promptResult.Value);

                ConnectedCar.UserCarName = promptResult.Text;

                await _carsService.SaveCarAsync(ConnectedCar);
            }

            UserCarName = promptResult.Value;
        }

        /// <summary>
        /// Uses the stored picture stream for the car's fingerprint when one exists, otherwise the
        /// bundled placeholder image.
        /// </summary>
        private async Task LoadCarPictureAsync()
        {
            MemoryStream imageStream = await _carsService.GetCarImageAsync(ConnectedCar.Fingerprint);

            if (imageStream != null)
            {
                // The factory closure returns the same stream instance each time the image source
                // asks for it.
                CarPicture = ImageSource.FromStream(() => imageStream);
            }
            else
            {
                CarPicture = ImageSource.FromFile("mycar_1artwork.png");
            }
        }

        /// <summary>
        /// An empty stored name is shown as a localized placeholder text rather than left blank.
        /// </summary>
        private void LoadUserCarName()
        {
            UserCarName = string.IsNullOrEmpty(ConnectedCar.UserCarName) ? AppResources.MyCar_MissingUserCarName : ConnectedCar.UserCarName;
        }

        /// <summary>
        /// Lets the user pick an image, scales it through the media service, stores it for the
        /// car's fingerprint and shows the scaled copy; a cancelled pick returns null and changes
        /// nothing.
        /// </summary>
        private async void PickAndSetCarPictureAsync()
        {
            var picture = await _picturePicker.GetImageStreamAsync();

            if (picture != null)
            {
                // 512 by 384 are the target dimensions passed to the media service.
                var bytes = _mediaService.ResizeImage(picture, 512, 384);
                var scaledMs = new MemoryStream(bytes);

                await _carsService.SetCarImageAsync(ConnectedCar.Fingerprint, scaledMs);

                // The same stream that was stored is used for display; its position is not reset
                // here.
                CarPicture = ImageSource.FromStream(() => scaledMs);
            }
        }

        /// <summary>
        /// Main button handler: the checks run in a fixed order and each failed check ends the
        /// command after one message, so only one reason is shown per tap.
        /// </summary>
        private async void Flash()
        {
            // Drops taps while another command holds IsBusy; the finally block always releases the
            // flag.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                if (!ConnectedCar.IsSupported(_appContext))
                {
                    await _userDialogs.AlertAsync(AppResources.Car_Region_Unsupported_Message, null, AppResources.Ok);

                    return;
                }

                // Skipped once the popup has been shown this visit, so a second tap goes on past
                // this check.
                if (ConnectedCar.IsAppUpgradeRequired() && InformUserIfUpdateIsRequired)
                {
                    await ShowAppUpgradePopupInfo();
                    return;
                }

                if (ConnectedCar.IsVinFingerprintMismatchDetected())
                {
                    await ShowVinFingerprintMismatchPopupInfo();
                    return;
                }

                // Supported is nullable: true goes straight to the local flashing flow, while
                // false or null needs an online check, which first requires connectivity.
                if (ConnectedCar.Supported == true)
                {
                    await ExecuteCarSupportedFlow();
                    return;
                }
                else if (!await _connectivityStatusAccessor.IsConnected())
                {
                    await _userDialogs.AlertAsync(AppResources.MyCar_CheckSupport_Unable, AppResources.Data_YoureOffline, AppResources.Ok);

                    return;
                }

                // Reached only when online and the car is not already known to be supported.
                await ExecuteCarCheckSuppportFlow();
            }
            catch (Exception e)
            {
                Logger.Error(e, "FlashOpenCar failed");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Starts a restore to stock: it makes sure the stock map file is present, downloading it
        /// after the user agrees if needed, then opens the warning page with the restore-backup
        /// command.
        /// </summary>
        private async void FlashFullStock()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                Logger.Info("3rd Party Restore: full stock flash:");
                // Reloads the car so the file check uses the VIN, fingerprint and stock map of the
                // car connected right now.
                ConnectedCar = await _dCANService.GetConnectedCar();
                bool stockPresent = await _filesService.Exists(ConnectedCar.VIN, ConnectedCar.Fingerprint, ConnectedCar.StockMap);
                if (!stockPresent)
                {
                    var downloadConfirmed = await _userDialogs.ConfirmAsync(AppResources.Stock_File_Internet_Access, null, AppResources.Ok, AppResources.Cancel);
                    if (downloadConfirmed)
                    {


                        // Connectivity is checked only after the user agrees, and being offline
                        // ends the command with a missing-file alert.
                        var hasInternet = await _connectivityStatusAccessor.IsConnected();

                        if (!hasInternet)
                        {
                            await _userDialogs.AlertAsync(AppResources.StockFile_DoesntExist, null, AppResources.Ok);
                            return;
                        }

                        // The loading dialog stays up until the using block ends, covering the
                        // info fetch, the download and the recheck.
                        using (_userDialogs.Loading(AppResources.MyCar_UpdateInfo_InProgress))
                        {
                            // Fetching info first updates the stock map and changeset lists that
                            // DownloadFiles receives.
                            ConnectedCar = await _carsService.FetchInfo(ConnectedCar);
                            await _filesService.DownloadFiles(ConnectedCar.VIN,
                                ConnectedCar.Fingerprint,
                                ConnectedCar.StockMap,
                                ConnectedCar.Changesets,
                                ConnectedCar.CustomMaps,
                                ConnectedCar.CustomCodeChangesets);
                            stockPresent = await _filesService.Exists(ConnectedCar.VIN,
                                ConnectedCar.Fingerprint,
                                ConnectedCar.StockMap);
                            // A download that still leaves no stock file sends the user to the
                            // feedback page with a prefilled stock-map request.
                            if (!stockPresent)
                            {
                                Logger.Info("failed to download");
                                await _userDialogs.AlertAsync(AppResources.MissingStockFiles, null, AppResources.Ok);
                                var nav = CreateStockMapMissingFeedbackNavigationArgs();
                                await _navigationService.NavigateAsync(PageType.Feedback, nav);
                                return;
                            }
                        }
                    }
                    else
                    {
                        Logger.Info("User cancelled Stock file download");
                        return;
                    }

                    // After a download the user is asked to connect the car, and the car and its
                    // stock file are checked again, because the connected car can differ from the
                    // one used for the download.
                    var proceedConfirmed = await _userDialogs.ConfirmAsync(AppResources.Full_Stock_Flash_Connect_Car, null, AppResources.Ok, AppResources.Cancel);
                    if (proceedConfirmed)
                    {
                        ConnectedCar = await _dCANService.GetConnectedCar();
                        stockPresent = await _filesService.Exists(ConnectedCar.VIN, ConnectedCar.Fingerprint, ConnectedCar.StockMap);
                        if (!stockPresent)
                        {
                            Logger.Info("Checked again after connecting to car for stock files, not found!");
                            await _userDialogs.AlertAsync(AppResources.StockFile_DoesntExist, null, AppResources.Ok);
                            return;
                        }
                    }
                    else
                    {
                        Logger.Info("User cancelled full stock flash");
                        return;
                    }
                }

                Logger.Info("Stock files found!");

                // When the stock file was already present, all prompts above are skipped and this
                // is reached directly.
                var data = new FlashingCarPageNavigationArgs
                {
                    ContinousCommand = _restoreBackupCommand,
                    WarningInfos = FlashingCarWarningInfo.GetWarningInfosForRestore()
                };
                await _navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, data);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Flash command failed");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the logger through the flash steps view model after checking that the logger app
        /// file can be read; a missing file sends the user to the sync page.
        /// </summary>
        private async void LoggerPage()
        {
            if (IsBusy)
            {
                return;
            }

            // This check runs before IsBusy is set, so the early return leaves the busy flag
            // untouched.
            var loggerAppFileMissing = _appFileProviders.Any(x => !x.CanRead() && x.AppFileType == AppFileType.Logger);

            if (loggerAppFileMissing)
            {
                await _userDialogs.AlertAsync(AppResources.FlashCarStepsManagerPage_MissingLoggerAppFileWarning, null, AppResources.Ok);
                await _navigationService.NavigateAsync(PageType.SyncPage);

                return;
            }

            try
            {
                IsBusy = true;

                // A fresh instance is resolved and driven by hand: OnNavigatedToAsync must run
                // before GoToLogger so that view model is initialised.
                var vm = DependencyResolver.Resolve<FlashCarStepsManagerPageViewModel>();

                // Errors from either call are caught below and shown to the user with the
                // exception message.
                await vm.OnNavigatedToAsync(PageType.FlashCarStepsManager);
                await vm.GoToLogger();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error opening Logger");
                await _userDialogs.AlertAsync(ex.Message, AppResources.Error_Occured, AppResources.Ok);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Online path for cars whose support is unknown or false: refreshes car info and files,
        /// then shows either the upgrade popup or the result of the support check.
        /// </summary>
        private async Task ExecuteCarCheckSuppportFlow()
        {
            await UpdateCarInfoOnline();
            if (ConnectedCar.IsAppUpgradeRequired())
            {
                await ShowAppUpgradePopupInfo();
            }
            else
            {
                await HandleConnectedCarSupportedStatus();
            }
        }

        /// <summary>
        /// Local path for a car already marked supported: it redirects to sync when app files are
        /// missing, stops when the stock map is missing, and otherwise opens diagnostics or the
        /// flashing steps.
        /// </summary>
        private async Task ExecuteCarSupportedFlow()
        {
            // A true result means the missing-files alert has already been shown.
            if (await ShowMissingAppFilesWarning())
            {
                await _navigationService.NavigateAsync(PageType.SyncPage);
                return;
            }

            var hasStockMap = await _filesService.Exists(ConnectedCar.VIN, ConnectedCar.Fingerprint, ConnectedCar.StockMap);

            if (!hasStockMap)
            {
                await _userDialogs.AlertAsync(AppResources.StockFile_DoesntExist, null, AppResources.Ok);

                return;
            }

            // An unknown bootloader patch outside boot mode is sent to diagnostics instead of
            // flashing.
            if (ConnectedCar.AnyEcuHasBtldPatchUnknown && !ConnectedCar.AnyEcuInBootMode)
            {
                await _navigationService.NavigateAsync(PageType.Diagnostics);
            }
            else
            {
                // For an inactive car with the new bootloader security this only informs the user;
                // the flow still goes on to the flashing steps.
                if (ConnectedCar.AnyEcuHasNewBtldSecurity && !ConnectedCar.Activated)
                {
                    await HandleInactiveConnectedCarNewBtldSecurity();
                }

                // The rate prompt and the once-per-version custom-code notice are shown just
                // before leaving for the flashing steps.
                await _rateAppService.ShowRateAppPrompt();
                await ShowCustomCodeUpdateAvailable();

                await _navigationService.NavigateAsync(PageType.FlashCarStepsManager);
            }
        }

        /// <summary>
        /// Explains why an inactive ECU with the new bootloader security cannot be activated here;
        /// the message and the offered external page depend on bootctrl support and the app's
        /// retail mode.
        /// </summary>
        private async Task HandleInactiveConnectedCarNewBtldSecurity()
        {
            // An unsupported bootctrl version is shown in the formatted message, and the confirm
            // button opens an external page in the browser.
            if (!RenvaTorHelper.SupportedBootctrlVersions(ConnectedCar.EcuMaster.BootctrlVersion, ConnectedCar.EcuArchitecture, false))
            {
                var message = string.Format(AppResources.UnsupportedEcuBootctrlVersion, ConnectedCar.EcuMaster.BootctrlVersion);

                Logger.Info("Boot Control:[{message}]", message);

                var userConfirmed = await _userDialogs.ConfirmAsync(
                    message,
                    null,
                    AppResources.ViewFemtoWebsite,
                    AppResources.Continue);

                if (userConfirmed)
                {
                    await Launcher.OpenAsync(new Uri("https://www.instagram.com/femtoevo"));
                }
            }
            else if (_appContext.RetailMode == RetailModeEnum.China)
            {
                // In the China retail mode only a plain alert is shown, with no external page
                // offered.
                await _userDialogs.AlertAsync(AppResources.ActivateEcu_Error_NewBtldSecurity);
            }
            else
            {
                // In other retail modes the confirm button opens the dealer locator page.
                var userConfirmed = await _userDialogs.ConfirmAsync(
                    AppResources.ActivateEcu_Error_NewBtldSecurity,
                    null,
                    AppResources.ViewDealerMap,
                    AppResources.Continue);

                if (userConfirmed)
                {
                    await Launcher.OpenAsync(new Uri("https://dortavan.com/dealer-locator"));
                }
            }
        }

        /// <summary>
        /// Reports the support check result for each value of the nullable Supported flag: true,
        /// false and null.
        /// </summary>
        private async Task HandleConnectedCarSupportedStatus()
        {
            // Supported cars get one of three messages: the activation explanation, a notice that
            // no ready-made maps exist when the stock file is present but the changeset list is
            // empty, or a plain "supported" message.
            if (ConnectedCar.Supported == true)
            {
                if (ConnectedCar.AnyEcuHasNewBtldSecurity && !ConnectedCar.Activated)
                {
                    await HandleInactiveConnectedCarNewBtldSecurity();
                }
                else
                {
                    // The third-party notice is skipped only when every ECU has the alternative
                    // unlock.
                    if (ConnectedCar.AnyEcuHasThirdPartyUnlock && !ConnectedCar.AllEcuFemtoUnlocked)
                    {
                        await _userDialogs.AlertAsync(AppResources.MyCar_CheckSupport_ThirdPartySupported, AppResources.MyCar_CheckSupport_Supported_Title);
                    }

                    var hasData = await _filesService.Exists(ConnectedCar.VIN, ConnectedCar.Fingerprint, ConnectedCar.StockMap);

                    if (hasData && ConnectedCar.Changesets.Count <= 0)
                    {
                        await _userDialogs.AlertAsync(AppResources.MyCar_OTSMapsNotFoundMsg, AppResources.MyCar_OTSMapsNotFoundTitle, AppResources.Ok);
                    }
                    else
                    {
                        await _userDialogs.AlertAsync(AppResources.MyCar_CheckSupport_Supported, AppResources.MyCar_CheckSupport_Supported_Title);

                    }
                }
            }
            else if (ConnectedCar.Supported == false)
            {
                // The unsupported case is started on the thread pool and not awaited, so this
                // method returns before the navigation happens.
                Task.Run(async () =>
                {
                    await PrepareAndNavigateToFeedbackView();
                });
            }
            else
            {
                // A null Supported after fetching info means support could not be determined.
                await _userDialogs.AlertAsync(AppResources.MyCar_CheckSupport_Unable, null, AppResources.Ok);
            }
        }

        /// <summary>
        /// Marshals the navigation to the main thread, because HandleConnectedCarSupportedStatus
        /// calls it from a thread-pool task.
        /// </summary>
        private async Task PrepareAndNavigateToFeedbackView()
        {
            IsBusy = true;

            try
            {
                // The read-module arguments are built from the current ConnectedCar on the main
                // thread, just before navigating.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    var readArgs = ConnectedCar.ToReadModuleResult(true);

                    await _navigationService.NavigateAsync(PageType.ReadModule, readArgs);
                });
            }
            finally
            {
                Logger.Info("PrepareAndNavigateToFeedbackView finally completed");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Fetches fresh car info, downloads all map files unless an upgrade or VIN mismatch blocks
        /// it, and then refreshes every displayed value whatever the branch.
        /// </summary>
        private async Task UpdateCarInfoOnline()
        {
            IsBusy = true;

            try
            {
                // The using declaration keeps the loading dialog open until the try block is left,
                // including when an exception is thrown.
                using var dialog = _userDialogs.Loading(AppResources.MyCar_UpdateInfo_InProgress);

                Logger.Info("UpdateCarInfoOnline fetching info started");
                ConnectedCar = await _carsService.FetchInfo(ConnectedCar);
                Logger.Info("UpdateCarInfoOnline fetching info finished");

                // Upgrade and mismatch both skip the download, so no files are fetched for a car
                // this app version cannot handle.
                if (ConnectedCar.IsAppUpgradeRequired())
                {
                    await ShowAppUpgradePopupInfo();
                }
                else if (ConnectedCar.IsVinFingerprintMismatchDetected())
                {
                    await ShowVinFingerprintMismatchPopupInfo();
                }
                else
                {
                    Logger.Info("Download all maps started");

                    // The stock map, changesets, custom maps and custom-code changesets come from
                    // the info just fetched.
                    await _filesService.DownloadFiles(ConnectedCar.VIN,
                        ConnectedCar.Fingerprint,
                        ConnectedCar.StockMap,
                        ConnectedCar.Changesets,
                        ConnectedCar.CustomMaps,
                        ConnectedCar.CustomCodeChangesets);

                    Logger.Info("Download all maps finished");

                    UpdateButtonText();

                    // The unknown-patch alert is skipped for new bootloader security, which is
                    // handled elsewhere, and for ECUs in boot mode.
                    if (!ConnectedCar.AnyEcuHasNewBtldSecurity &&
                        ConnectedCar.AnyEcuHasBtldPatchUnknown &&
                        !ConnectedCar.AnyEcuInBootMode)
                    {
                        await _userDialogs.AlertAsync(
                            AppResources.BtldPatchUnknown,
                            AppResources.Flash_Precheck_UnknownBTLD_Title,
                            AppResources.Ok);
                    }

                    UpdateBtldPatchOptions();
                }

                // Runs after both branches, so the page shows the fetched data even when the
                // download was skipped.
                UpdateContextButtonVisibility();
                await UpdateCurrentCustomCode();
                UpdateEngineString();
                await UpdateCurrentStage();
                LoadUserCarName();
                await LoadCarPictureAsync();
            }
            finally
            {
                Logger.Info("UpdateCarInfoOnline finally completed");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Shows the installed app version next to the minimum version the car needs, and clears
        /// the per-visit gate so Flash stops showing this popup.
        /// </summary>
        private async Task ShowAppUpgradePopupInfo()
        {
            var message = string.Format(AppResources.App_Upgrade_Required, AppInfo.VersionString, ConnectedCar.MinAppVersionSupport);
            Logger.Info("App upgrade required. Curent version: \"{AppInfoVersionString}\", Supported version: \"{MinAppVersionSupport}\"", AppInfo.VersionString, ConnectedCar.MinAppVersionSupport);
            await _userDialogs.AlertAsync(message, AppResources.App_Upgrade_Required_Title, AppResources.Ok);
            InformUserIfUpdateIsRequired = false;
        }

        /// <summary>
        /// The car's sync messages are logged joined with commas; the user only sees a generic
        /// mismatch error.
        /// </summary>
        private async Task ShowVinFingerprintMismatchPopupInfo()
        {
            Logger.Info("Detected vin fingerprint mismatch: {SyncMessages}", string.Join(", ", ConnectedCar.SyncMessages));
            await _userDialogs.AlertAsync(AppResources.App_Car_VinFingerprintMismatch, AppResources.Error, AppResources.Ok);
        }

        /// <summary>
        /// The context button appears once the car's support status is known, true or false.
        /// </summary>
        private void UpdateContextButtonVisibility()
        {
            ContextButtonVisible = ConnectedCar.Supported.HasValue;
        }

        /// <summary>
        /// Derives the unlock text: the alternative-unlock text only when every ECU has it,
        /// otherwise the generic third-party text.
        /// </summary>
        private void UpdateShowUnlockStatus()
        {
            ThirdPartyUnlock = ConnectedCar.AnyEcuHasThirdPartyUnlock;

            if (ConnectedCar.AllEcuFemtoUnlocked)
            {
                ThirdPartyUnlockInfo = AppResources.ThirdPartyUnlock_Femto_Text;
            }
            else
            {
                ThirdPartyUnlockInfo = AppResources.ThirdPartyUnlock_Text;
            }

            // The unlock status is hidden while any ECU is in boot mode.
            if (!ConnectedCar.AnyEcuInBootMode)
            {
                ShowUnlockStatus = true;
            }
            else
            {
                ShowUnlockStatus = false;
            }
        }

        /// <summary>
        /// Both flags share one condition: an unknown bootloader patch with no ECU in boot mode.
        /// </summary>
        private void UpdateBtldPatchOptions()
        {
            EmergencyMode = ShowIsBtldPatchUnknown = ConnectedCar.AnyEcuHasBtldPatchUnknown && !ConnectedCar.AnyEcuInBootMode;
        }

        /// <summary>
        /// Button label priority: diagnostics for an unknown patch outside boot mode, then "flash"
        /// once support is known, otherwise "check support".
        /// </summary>
        private void UpdateButtonText()
        {
            if (ConnectedCar.AnyEcuHasBtldPatchUnknown && !ConnectedCar.AnyEcuInBootMode)
            {
                ButtonText = AppResources.Diagnostics_Btn_Label;
            }
            else if (ConnectedCar.Supported.HasValue)
            {
                ButtonText = AppResources.MyCar_Flash;
            }
            else
            {
                ButtonText = AppResources.MyCar_CheckSupport;
            }
        }

        /// <summary>
        /// Builds the engine summary only outside boot mode and only when all four engine fields
        /// are present; otherwise it shows "-".
        /// </summary>
        private void UpdateEngineString()
        {
            if (ConnectedCar.AnyEcuInBootMode)
            {
                ShowEngineStrings = false;
            }
            else
            {
                ShowEngineStrings = true;

                if (!string.IsNullOrEmpty(ConnectedCar.EngineCode) &&
                    !string.IsNullOrEmpty(ConnectedCar.EngineConfiguration) &&
                    !string.IsNullOrEmpty(ConnectedCar.EngineDisplacment) &&
                    !string.IsNullOrEmpty(ConnectedCar.EcuArchitecture))
                {
                    // Maps architecture names to generations: "PPC" becomes "Gen 1", "AURIX"
                    // becomes "Gen 2", and any other value is shown as it is.
                    var gen = ConnectedCar.EcuArchitecture == "PPC" ? "Gen 1" : ConnectedCar.EcuArchitecture == "AURIX" ? "Gen 2" : ConnectedCar.EcuArchitecture;

                    // For example code "B58", displacement "3.0" and "AURIX" give "B58 3.0 (Gen
                    // 2)".
                    EngineString = ConnectedCar.EngineCode + " " + ConnectedCar.EngineDisplacment + " (" + gen + ")";
                    ShowEngineDetailsStrings = false;
                }
                else
                {
                    EngineString = "-";
                    ShowEngineDetailsStrings = false;
                }
            }
        }

        /// <summary>
        /// Shows the installed custom-code version (or "-") and sets CustomCodeUpdateAvailable by
        /// comparing it with the newest non-deprecated version available for the car's stock map.
        /// </summary>
        private async Task UpdateCurrentCustomCode()
        {
            CustomCodeText = "-";

            if (ConnectedCar != null && ConnectedCar.EcuMaster != null)
            {
                if (ConnectedCar.EcuMaster.CustomCodeVersionInstalled != null && !string.IsNullOrWhiteSpace(ConnectedCar.EcuMaster.CustomCodeVersionInstalled))
                {
                    CustomCodeText = ConnectedCar.EcuMaster.CustomCodeVersionInstalled;
                }
            }

            // Called even when ConnectedCar is null; only the text lookup above is guarded.
            var customCodeOverviews = await _carCompatabilityService.GetCustomCodeOverviewByStockMap(ConnectedCar);

            // Takes the first non-deprecated overview in the order the service returns them; with
            // none it stays null.
            _latestCustomCodeVersion = customCodeOverviews
                .Where(x => !x.Version.Deprecated)
                .FirstOrDefault()?
                .Version?
                .Version;

            // No installed version or no stock map counts as an update being available.
            if (!string.IsNullOrWhiteSpace(CustomCodeText) && CustomCodeText != "-" && ConnectedCar?.StockMap != null)
            {
                // The comparison ignores case: installed "3.1" against latest "3.2" gives true,
                // "3.2" against "3.2" gives false, and a null latest version always gives true.
                CustomCodeUpdateAvailable = !CustomCodeText.Equals(_latestCustomCodeVersion, StringComparison.InvariantCultureIgnoreCase);
            }
            else
            {
                CustomCodeUpdateAvailable = true;
            }
        }

        /// <summary>
        /// Computes the stage text, custom binary and OTS map display, and the switchable map slot
        /// list from purchases and the last successful flash.
        /// </summary>
        private async Task UpdateCurrentStage()
        {
            var purchases = await _inAppPurchasesPurchasesAccessor.GetPurchases(ConnectedCar.Fingerprint);

            var lastFlashed = await _flashHistoryService.GetLastSucceddedFlashHistoryItem(ConnectedCar.Fingerprint);

            // CurrentStage is null when there is no successful flash; CheckForChangesetUpdates
            // reads it only when ShowLastFlashedOtsMap is true.
            CurrentStage = lastFlashed?.StageType;
            StageTypeText = GetStageText(purchases, lastFlashed);

            // Runs after GetStageText so boot mode overrides the flags it set;
            // CheckForChangesetUpdates then sees the OTS display turned off.
            if (ConnectedCar.AnyEcuInBootMode)
            {
                CustomBinaryVisible = false;
                ShowLastFlashedOtsMap = false;
            }

            // Depends on ShowLastFlashedOtsMap, which is set by GetStageText and possibly the
            // boot-mode override above.
            await CheckForChangesetUpdates(lastFlashed);

            // Without a stock map the slot list keeps its previous value.
            if (ConnectedCar.StockMap != null)
            {
                var lastFlashMap = await _carCompatabilityService.GetSwitchableMapsSlotDescriptionListAsync(
                    ConnectedCar,
                    true,
                    FlashAllowanceProductType.OtsBundle);

                // Entries are separated by a blank line, for example "A" and "B" become "A\n\nB".
                SwitchableMapsSlotDescriptionList = string.Join("\n\n", lastFlashMap.ToArray());
            }

            // Slot info is offered only for a last flashed OTS map with a non-blank slot list.
            ShowSwitchableMapSlotInfo = ShowLastFlashedOtsMap && !string.IsNullOrWhiteSpace(SwitchableMapsSlotDescriptionList);
        }

        /// <summary>
        /// The command does nothing unless slot info is currently available.
        /// </summary>
        private async void DisplaySwitchableMapsSlotDescriptionList()
        {
            if (ShowSwitchableMapSlotInfo)
            {
                await _userDialogs.AlertAsync(
                    SwitchableMapsSlotDescriptionList,
                    AppResources.MyCar_SwitchableMapsSlotTitle,
                    AppResources.Ok);
            }
        }

        /// <summary>
        /// Maps the last flashed stage to an upper-cased label and, as side effects, sets
        /// ShowLastFlashedOtsMap and the custom binary text and visibility.
        /// </summary>
        private string GetStageText(IEnumerable<InAppPurchase> purchases, FlashHistoryItem _lastFlashed)
        {
            string stage;

            // Reset first so a stage other than Custom never keeps an old custom binary.
            CustomBinaryVisible = false;
            CustomBinaryText = string.Empty;

            // A car with no successful flash (no history item) shows the unknown stage "-".
            switch (_lastFlashed?.StageType ?? StageType.None)
            {
                case StageType.None:
                    stage = "-";

                    ShowLastFlashedOtsMap = false;

                    break;

                case StageType.Custom:

                    if (!string.IsNullOrEmpty(_lastFlashed?.Details))
                    {
                        // Details longer than 44 characters are split, not shortened: a
                        // 50-character value becomes its first 44 characters, then "...\r\n", then
                        // the last 6.
                        var lineMaxChars = 44;

                        if (_lastFlashed?.Details.Length > lineMaxChars)
                        {
                            CustomBinaryText = _lastFlashed?.Details.Substring(0, lineMaxChars) + "...\r\n" +
                            _lastFlashed?.Details.Substring(lineMaxChars, _lastFlashed.Details.Length - lineMaxChars);
                        }
                        else
                        {
                            CustomBinaryText = _lastFlashed?.Details ?? "";
                        }

                        CustomBinaryVisible = true;
                    }
                    else
                    {
                        CustomBinaryText = string.Empty;
                    }

                    // Custom is treated as not OTS, so no OTS version or update check is shown for
                    // it.
                    stage = AppResources.Stage_CustomMap.ToUpper();

                    ShowLastFlashedOtsMap = false;

                    break;

                // Only Stage1, Stage2 and Stage2_5 turn on the OTS map display used by
                // CheckForChangesetUpdates.
                case StageType.Stage1:

                    stage = AppResources.Stage_Stage1.ToUpper();

                    ShowLastFlashedOtsMap = true;

                    break;

                case StageType.Stage2:

                    stage = AppResources.Stage_Stage2.ToUpper();

                    ShowLastFlashedOtsMap = true;

                    break;

                case StageType.Stage2_5:

                    stage = AppResources.Stage_Stage2_5.ToUpper();

                    ShowLastFlashedOtsMap = true;

                    break;

                case StageType.Stock:
                case StageType.CustomStock:
                // The activation flash writes the stock map (DortaVan.Flasher.Commands).
                case StageType.Activated:

                    stage = AppResources.Stage_Stock.ToUpper();

                    ShowLastFlashedOtsMap = false;

                    break;

                // Any stage value not listed above throws, and the exception reaches
                // UpdateCurrentStage's caller.
                default:

                    ShowLastFlashedOtsMap = false;
                    throw new InvalidOperationException($"Cannot convert [{_lastFlashed?.StageType}] stage to text");
            }

            return stage;
        }

        /// <summary>
        /// For a last flashed OTS map with a version number, shows that version and looks for a
        /// newer changeset of the same stage and version name; otherwise it clears the OTS text and
        /// the update flag.
        /// </summary>
        private async Task CheckForChangesetUpdates(FlashHistoryItem _lastFlashed)
        {
            if (ShowLastFlashedOtsMap && !string.IsNullOrEmpty(_lastFlashed?.VersionNumber))
            {
                // For example version number "1.4" is shown as "v1.4", and an update or no-update
                // suffix is appended below.
                OtsMapText = "v" + _lastFlashed?.VersionNumber;

                var _currentVersionName = _lastFlashed?.VersionName;

                Logger.Info("OTS was last flashed checking if updates are available...");

                // Version.Parse compares numerically, so "1.10" sorts above "1.9"; equal versions
                // fall back to the newest release date.
                var flashableChangeset = ConnectedCar.Changesets
                    .GetChangesetsByType(CurrentStage.Value)
                    .Where(v => v.VersionName == _currentVersionName)
                    .OrderByDescending(c => Version.Parse(c.GetVersionNumberOrNewest()))
                    .ThenByDescending(c => c.ReleasedAtUtc)
                    .FirstOrDefault();

                if (flashableChangeset != null)
                {
                    // Whether the candidate is newer than what was flashed is decided by the flash
                    // history service for this fingerprint.
                    if (await _flashHistoryService.IsNewerChangeset(ConnectedCar.Fingerprint, flashableChangeset))
                    {
                        OtsMapText += AppResources.MyCar_UpdateAvailable;
                        ChangesetUpdateAvailable = true;
                    }
                    else
                    {
                        OtsMapText += AppResources.MyCar_NoUpdate;
                        ChangesetUpdateAvailable = false;
                    }
                }
                else
                {
                    // No matching changeset leaves the "v" text without an update suffix.
                    ChangesetUpdateAvailable = false;
                }
            }
            else
            {
                Logger.Info("Last flash map is not OTS, not checking if OTS map updates are available!");

                ChangesetUpdateAvailable = false;
                OtsMapText = string.Empty;
            }
        }

        /// <summary>
        /// Prefilled feedback for a stock-map support request, used when a stock download leaves no
        /// stock file.
        /// </summary>
        private FeedbackPageNavigationArgs CreateStockMapMissingFeedbackNavigationArgs()
        {
            return new FeedbackPageNavigationArgs
            {
                SystemSubject = SystemFeedbackSubject.StockMapSupportRequest,
                Subject = "Stock files are missing",
                Message = "I would like to flash my ECU to full stock, but files are missing."
            };
        }

        /// <summary>
        /// Rebuilds the context menu as label-to-action entries; the details and sync entries are
        /// always present, and the flash history entry only when the history for this fingerprint
        /// has items.
        /// </summary>
        private async Task InitContextOptions()
        {
            var options = new Dictionary<string, Action>();
            options[AppResources.MyCar_Misc_GoToMyCarDetailsPage] = () => _navigationService.NavigateAsync(PageType.MyCarDetails);
            // Reads the backing field directly, so this needs InitializeConnectedCar to have
            // loaded a car first.
            var flashHistory = await _flashHistoryService.GetFlashHistory(_connectedCar.Fingerprint);
            if (flashHistory != null && flashHistory.Count > 0)
            {
                options[AppResources.MyCar_Misc_GoToFlashHistoryPage] = () => _navigationService.NavigateAsync(PageType.FlashingHistory);
            }

            options[AppResources.MyCar_Misc_GoToSyncPage] = () => _navigationService.NavigateAsync(PageType.SyncPage);

            // The whole dictionary is replaced rather than changed in place, so the property
            // setter runs again for the new instance.
            ContextOptions = options;
        }
    }
}
