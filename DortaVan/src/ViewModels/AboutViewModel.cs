using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using UNI_Flash.Utils;
using Xamarin.Essentials;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// App and device versions, the maker's links, and the dev tools: share the app's logs, dev mode
    /// (tap the logo), ENET address override, partial ECU read, deleting the debug copies kept in
    /// the public storage folder.
    /// </summary>
    public class AboutViewModel : PageViewModel
    {
        private readonly IDevModeService _devModeService;
        private readonly IAppContext _appContext;
        private readonly IUserDialogs _userDialogs;
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IFilesZipper _filesZipper;
        private readonly IShareService _shareService;
        private readonly IReadPartialEcuCommand _readPartialEcuCommand;
        private readonly INavigationService _navigationService;
        private readonly IDCANService _dCANService;
        private readonly IPurchaseService _purchaseService;

        public AboutViewModel(IDevModeService devModeService, IAppContext appContext, IUserDialogs userDialogs,
            IDirectoryPathFactory directoryPathFactory, IFilesZipper filesZipper, IShareService shareService,
            IReadPartialEcuCommand readPartialEcuCommand, INavigationService navigationService,
            IDCANService dCANService, IPurchaseService purchaseService)
        {
            _devModeService = devModeService;
            _appContext = appContext;
            _userDialogs = userDialogs;
            _directoryPathFactory = directoryPathFactory;
            _filesZipper = filesZipper;
            _shareService = shareService;
            _readPartialEcuCommand = readPartialEcuCommand;
            _navigationService = navigationService;
            _dCANService = dCANService;
            _purchaseService = purchaseService;

            OpenWebsiteCommand = new LinkCommand("https://dortavan.com");
            OpenFacebookCommand = new LinkCommand("https://www.facebook.com/dortavan");
            OpenSupportMailCommand = new LinkCommand("mailto:support@dortavan.com");
            OpenUserManualCommand = new LinkCommand("https://docs.example/wiki/spaces/DOCS/overview?homepageId=393218");
            ShareAppLogsCommand = new TraceableCommand(ShareAppLogs, nameof(ShareAppLogs));
            ToggleDevModeCommand = new TraceableCommand(ToggleDevMode, nameof(ToggleDevMode));
            OverrideEnetIpCommand = new TraceableCommand(OverrideEnetIp, nameof(OverrideEnetIp));
            ReadPartialEcuCommand = new TraceableCommand(ReadPartialEcu, nameof(ReadPartialEcu));
            DeleteDebugBackupCommand = new TraceableCommand(DeleteDebugBackup, nameof(DeleteDebugBackup));
        }

        public LinkCommand OpenWebsiteCommand { get; }
        public LinkCommand OpenFacebookCommand { get; }
        public LinkCommand OpenSupportMailCommand { get; }
        public LinkCommand OpenUserManualCommand { get; }
        public ICommand ShareAppLogsCommand { get; }
        public ICommand ToggleDevModeCommand { get; }
        public ICommand OverrideEnetIpCommand { get; }
        public ICommand ReadPartialEcuCommand { get; }
        public ICommand DeleteDebugBackupCommand { get; }

        public string AppVersion => $"{AppInfo.VersionString} ({AppInfo.BuildString})";
        public string OsVersion => $"{DeviceInfo.Platform} {DeviceInfo.VersionString}";
        public string DeviceName => $"{DeviceInfo.Manufacturer} {DeviceInfo.Model}";
        public bool IsDevMode => _devModeService.IsDevMode();
        public bool IsChinaRetailMode => _appContext.RetailMode == RetailModeEnum.China;
        public bool IsAbleToDeleteBackups => IsDevMode && DebugBackups().Any();

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            OnPropertyChanged(null);
            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private string[] DebugBackups() => Directory.GetFiles(_directoryPathFactory.GetPublicStoragePath());

        private async void ShareAppLogs()
        {
            IsBusy = true;
            try
            {
                var logs = Path.Combine(_directoryPathFactory.GetDataPath(), "logs");
                var files = Directory.Exists(logs) ? Directory.GetFiles(logs) : Array.Empty<string>();
                var zip = Path.Combine(_directoryPathFactory.GetSharePath(), "app-logs.zip");
                _filesZipper.ZipFiles(files, zip);
                await _shareService.Share(TranslateHelper.TryGetString("Diagnostics_ShareAppLogs"), zip);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Sharing app logs failed");
                await _userDialogs.AlertAsync(ex.Message, null, AppResources.Ok);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void ToggleDevMode()
        {
            _devModeService.SetDevMode(!_devModeService.IsDevMode());
            OnPropertyChanged(nameof(IsDevMode));
            OnPropertyChanged(nameof(IsAbleToDeleteBackups));
        }

        private async void OverrideEnetIp()
        {
            var result = await _userDialogs.PromptAsync(new PromptConfig
            {
                Title = $"{AppResources.About_OverrideEnetIp_Title}: {AppResources.About_OverrideEnetIp_Message}",
                Text = _devModeService.GetEnetIp(),
                OkText = AppResources.Ok,
            });
            if (!result.Ok)
                return;
            EnetAddress address;
            try
            {
                address = EnetAddress.Parse(result.Text);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                address = null;
            }
            // The prompt takes an IP address, not a host name; each port is a TCP/UDP port.
            if (address == null || !IPAddress.TryParse(address.Host, out _)
                || address.TcpPort is < 1 or > IPEndPoint.MaxPort || address.UdpPort is < 1 or > IPEndPoint.MaxPort)
            {
                await _userDialogs.AlertAsync(AppResources.About_OverrideEnetIp_InvalidIp, null, AppResources.Ok);
                return;
            }

            _devModeService.SetEnetIp(address.ToString());
            await _userDialogs.AlertAsync(AppResources.About_OverrideEnetIp_Ok, null, AppResources.Ok);
        }

        /// <summary>
        /// The checks of the Diagnostics page's partial read: that page offers the read only with the flasher
        /// licence among the connected car's purchases (none without a car), and refuses an activated ECU.
        /// </summary>
        private async void ReadPartialEcu()
        {
            var connectedCar = await _dCANService.GetConnectedCar();
            var purchases = !string.IsNullOrEmpty(connectedCar?.Fingerprint)
                ? await _purchaseService.GetPurchases(connectedCar.Fingerprint)
                : Enumerable.Empty<InAppPurchase>();
            if (!purchases.HasFlasherLicense())
            {
                await _userDialogs.AlertAsync(AppResources.Message_Activate_BuyLicenseFirst, null, AppResources.Ok);
                return;
            }

            if (connectedCar.AnyEcuActivated)
            {
                await _userDialogs.AlertAsync(AppResources.ReadEcu_Error_Activated, null, AppResources.Ok);
                return;
            }

            if (!await _userDialogs.ConfirmAsync(AppResources.ReadEcu_Warning, null, AppResources.Ok, AppResources.Cancel))
                return;

            CommandResult result;
            using (_userDialogs.Loading(AppResources.ReadEcu_InProgress))
            {
                try
                {
                    await _readPartialEcuCommand.ExecuteAsync();
                    result = _readPartialEcuCommand.GetResult();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Partial ECU read failed");
                    result = new CommandResult($"{ex.GetType().Name}({ex.Message})", CommandResultType.Error);
                }
            }

            await _navigationService.NavigateToPopupAsync(PopupType.UserMessage, new UserMessageCommandResult(result));
        }

        private async void DeleteDebugBackup()
        {
            if (!await _userDialogs.ConfirmAsync(AppResources.Misc_DeleteDebugBackup, null, AppResources.Ok, AppResources.Cancel))
                return;
            foreach (var file in DebugBackups())
                File.Delete(file);
            OnPropertyChanged(nameof(IsAbleToDeleteBackups));
        }
    }
}
