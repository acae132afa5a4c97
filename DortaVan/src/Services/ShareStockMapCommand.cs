/*
 * Shares the connected car's stock map file through the share service. Execute gets the connected
 * car and looks up its stock map descriptor by fingerprint. If the descriptor is missing or its
 * file does not exist for the car's VIN, it downloads the file, but only when the device is
 * online, and looks it up again. Only a descriptor that passes the check after that second lookup
 * is shared. Check failures end in an alert, and exceptions are logged.
 */
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;
using FilesService = DortaVan.Flasher.Services.Cars.Files;

namespace DortaVan.Services
{
    public class ShareStockMapCommand : System.Windows.Input.ICommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ICarDirectoryPathFactory _directoryPathFactory;
        private readonly IDCANService _dCANService;
        private readonly Flasher.Services.Cars.Files.IFilesService _filesService;
        private readonly IUserDialogs _userDialogs;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly IShareService _shareService;

        public ShareStockMapCommand(ICarDirectoryPathFactory directoryPathFactory,
            IDCANService dCANService,
            Flasher.Services.Cars.Files.IFilesService filesService,
            IUserDialogs userDialogs,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            IShareService shareService)
        {
            _directoryPathFactory = directoryPathFactory;
            _dCANService = dCANService;
            _filesService = filesService;
            _userDialogs = userDialogs;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _shareService = shareService;
        }

        /// <summary>
        /// Nothing in this class raises this event, because CanExecute is constant.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The parameter is ignored. Everything is wrapped in try/catch because an exception
        /// escaping an async void method cannot be awaited or caught by the caller.
        /// </summary>
        public async void Execute(object parameter)
        {
            try
            {
                Car connectedCar = await _dCANService.GetConnectedCar();
                // With no car or no stock map reference there is nothing to look up or download,
                // so the user is alerted and execution stops.
                if (connectedCar == null || connectedCar.StockMap == null)
                {
                    await _userDialogs.AlertAsync(AppResources.MissingStockFiles, null, AppResources.Ok);
                    return;
                }

                FilesService.FileDescriptor stockMap = await GetStockMapAsync(connectedCar.Fingerprint);

                if (IsStockMapIncorrect(connectedCar.VIN, stockMap))
                {
                    // Offline devices cannot fetch the missing file, so the flow stops here
                    // instead of attempting the download.
                    if (!await _connectivityStatusAccessor.IsConnected())
                    {
                        await _userDialogs.AlertAsync(AppResources.StockFile_DoesntExist, null, AppResources.Ok);
                        return;
                    }

                    // The loading dialog is disposed by the using block, so it closes even if
                    // DownloadFiles throws.
                    using (_userDialogs.Loading(AppResources.Diagnostics_Loading_StockMapDownload))
                    {
                        // Only the car's stock map is passed; the changeset, custom map and custom
                        // code collections are empty.
                        await _filesService.DownloadFiles(
                            connectedCar.VIN, 
                            connectedCar.Fingerprint, 
                            connectedCar.StockMap,
                            Enumerable.Empty<Changeset>(),
                            Enumerable.Empty<CustomMap>(),
                            Enumerable.Empty<CustomCodeChangeset>());
                    }
                }

                // The lookup is repeated in every case, so the share always uses a descriptor read
                // after any download has finished.
                stockMap = await GetStockMapAsync(connectedCar.Fingerprint);
                if (IsStockMapIncorrect(connectedCar.VIN, stockMap))
                {
                    await _userDialogs.AlertAsync(AppResources.Error_Occured, null, AppResources.Ok);
                    return;
                }

                await _shareService.Share(connectedCar, stockMap);
            }
            catch (Exception e)
            {
                // The failure is only logged; the user sees no alert here.
                Logger.Error(e, "Couldnt share stock map");
            }
        }

        private async Task<FilesService.FileDescriptor> GetStockMapAsync(string fingerprint)
        {
            // Returns the first descriptor of type StockMap, or null when none is listed for the
            // fingerprint.
            return (await _filesService.GetFileDescriptorsAsync(fingerprint))
                .FirstOrDefault(x => x.Type == FilesService.FileType.StockMap);
        }

        private bool IsStockMapIncorrect(string vin, FilesService.FileDescriptor stockMap)
        {
            // True for a null descriptor, or when Exists reports no file for this VIN using the
            // directory path factory.
            return stockMap == null || !stockMap.Exists(vin, _directoryPathFactory);
        }
    }
}
