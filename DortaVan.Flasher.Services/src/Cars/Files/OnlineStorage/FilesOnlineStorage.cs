using System;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend;
using DortaVan.Flasher.Client.Backend.Client;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.AppContext;

namespace DortaVan.Flasher.Services.Cars.Files.OnlineStorage
{
    /// <summary>The backend's file downloads. Car files are encrypted with the car's VIN.</summary>
    public class FilesOnlineStorage : IFilesOnlineStorage
    {
        private readonly IBackendClient _client;
        private readonly ICarsService _carsService;

        public FilesOnlineStorage(IBackendClient client, ICarsService carsService)
        {
            _client = client;
            _carsService = carsService;
        }

        public Task<MapDownloadResponse> DownloadMap(string fingerprint, int mapId) => _client.DownloadMap(fingerprint, mapId);

        public Task<MapDownloadResponse> DownloadChangeset(string fingerprint, int mapId) => _client.DownloadChangeset(fingerprint, mapId);

        public Task<MapDownloadResponse> Download(FileType fileType, string fingerprint, int mapId)
        {
            switch (fileType)
            {
                case FileType.STOCK: return _client.DownloadMap(fingerprint, mapId);
                case FileType.CHANGESET: return _client.DownloadChangeset(fingerprint, mapId);
                case FileType.USER_CUSTOM: return _client.DownloadCustomMap(fingerprint, mapId);
                case FileType.CUSTOM_CODE_CHANGESET: return _client.DownloadCustomCodeChangeset(fingerprint, mapId);
                case FileType.APP_FILE: return _client.DownloadAppFile(fingerprint, mapId);
                default: throw new ArgumentOutOfRangeException(nameof(fileType), fileType, null);
            }
        }

        /// <summary>The VIN of the stored car with this fingerprint.</summary>
        public string GetCarDecryptionKey(string fingerprint, int mapId)
        {
            var car = _carsService.GetCarById(fingerprint).GetAwaiter().GetResult();
            return car?.VIN ?? throw new InvalidOperationException($"No car {fingerprint} stored for the key of file {mapId}");
        }
    }

    public class FileOnlineStorageFactory : IFilesOnlineStorageFactory
    {
        private readonly IBackendClientFactory _backendClientFactory;
        private readonly IAppContext _appContext;
        // Lazy: the car service reaches this factory through the app files updater.
        private readonly Lazy<ICarsService> _carsService;

        public FileOnlineStorageFactory(IBackendClientFactory backendClientFactory, IAppContext appContext, Lazy<ICarsService> carsService)
        {
            _backendClientFactory = backendClientFactory;
            _appContext = appContext;
            _carsService = carsService;
        }

        public IFilesOnlineStorage Create() => new FilesOnlineStorage(_backendClientFactory.Create(_appContext.GetBackendUrl()), _carsService.Value);
    }
}
