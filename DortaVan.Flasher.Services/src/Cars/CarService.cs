using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Cache;
using DortaVan.Files;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.AppFiles;
using DortaVan.Flasher.Services.Backend;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Products;
using NLog;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>
    /// The car store: cars by fingerprint in the cache, their coding backups, the user's name and
    /// picture of each, and the sync with the backend (car info, maps, flash history, app files).
    /// </summary>
    public class CarService : ICarsService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const string CarsKey = "cars";
        private const string CarKey = "car.{0}";
        private const string CodingKey = "coding.car.{0}.{1}";
        private const string LastConnectedCarKey = "cars.last";

        private readonly ICacheService _cacheService;
        private readonly ICarFactory _carFactory;
        private readonly IBackendService _backendService;
        private readonly IClientRequestsFactory _clientRequestsFactory;
        private readonly IFlashHistoryService _flashHistoryService;
        private readonly IAppFilesUpdater _appFilesUpdater;
        private readonly IAppContext _appContext;
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        public CarService(ICacheService cacheService, ICarFactory carFactory, IBackendService backendService,
            IClientRequestsFactory clientRequestsFactory, IFlashHistoryService flashHistoryService, IAppFilesUpdater appFilesUpdater,
            IAppContext appContext, IDirectoryPathFactory directoryPathFactory)
        {
            _cacheService = cacheService;
            _carFactory = carFactory;
            _backendService = backendService;
            _clientRequestsFactory = clientRequestsFactory;
            _flashHistoryService = flashHistoryService;
            _appFilesUpdater = appFilesUpdater;
            _appContext = appContext;
            _directoryPathFactory = directoryPathFactory;
        }

        public async Task Initialize()
        {
            var cars = await GetAll();
            Logger.Info("{count} cars stored", cars.Count);
        }

        public async Task<IReadOnlyList<Car>> GetAll()
        {
            var fingerprints = await GetFingerprints();
            var cars = new List<Car>();
            foreach (var fingerprint in fingerprints)
            {
                var car = await GetCarById(fingerprint);
                if (car != null)
                    cars.Add(car);
            }
            return cars;
        }

        public Task<Car> GetCarById(string id) =>
            id == null ? Task.FromResult<Car>(null) : _cacheService.GetObject<Car>(string.Format(CarKey, id));

        public Task<Car> GetCarByIdAsync(string id) => GetCarById(id);

        public async Task RemoveCarById(string id)
        {
            await _lock.WaitAsync();
            try
            {
                await _cacheService.InsertObject(CarsKey, (await GetFingerprints()).Where(x => x != id).ToList());
                await _cacheService.InvalidateObjects<Car>(new[] { string.Format(CarKey, id) });
            }
            finally
            {
                _lock.Release();
            }
            var image = GetImagePath(id);
            if (File.Exists(image))
                File.Delete(image);
        }

        public Task RemoveCar(Car car) => RemoveCarById(car.Fingerprint);

        public Task DeleteCarAsync(string fingerprint, string vIN)
        {
            Logger.Info("Deleting car {fingerprint} ({vin})", fingerprint, vIN);
            return RemoveCarById(fingerprint);
        }

        public async Task<Car> SaveCar(Car car)
        {
            await _lock.WaitAsync();
            try
            {
                car.LastLocalUpdateTimestamp = DateTime.UtcNow;
                await _cacheService.InsertObject(string.Format(CarKey, car.Fingerprint), car);
                var fingerprints = await GetFingerprints();
                if (!fingerprints.Contains(car.Fingerprint))
                    await _cacheService.InsertObject(CarsKey, fingerprints.Append(car.Fingerprint).ToList());
                return car;
            }
            finally
            {
                _lock.Release();
            }
        }

        public Task<Car> SaveCarAsync(Car car) => SaveCar(car);

        /// <summary>
        /// The car as read now; what only the app or the backend knows about it (user name, maps,
        /// products, support, sync state) is kept from the stored car. It becomes the last
        /// connected car.
        /// </summary>
        public async Task<Car> SaveAndMergeWithExistingCar(UniFlashModuleInfo moduleInfoMaster, byte[] codingDataMaster,
            UniFlashModuleInfo moduleInfoSlave, byte[] codingDataSlave)
        {
            var car = _carFactory.Create(moduleInfoMaster, codingDataMaster, moduleInfoSlave, codingDataSlave);
            var existing = await GetCarById(car.Fingerprint);
            if (existing != null)
            {
                car.Name = existing.Name;
                car.UserCarName = existing.UserCarName;
                car.EngineCode = existing.EngineCode;
                car.Supported = existing.Supported;
                car.MinAppVersionSupport = existing.MinAppVersionSupport;
                car.StockMap = existing.StockMap;
                car.Changesets = existing.Changesets;
                car.CustomMaps = existing.CustomMaps;
                car.CustomCodeChangesets = existing.CustomCodeChangesets;
                car.Products = existing.Products;
                car.SyncMessages = existing.SyncMessages;
                car.LastServerSyncTimestamp = existing.LastServerSyncTimestamp;
                car.LastSucceddedFlashHistoryItemId = existing.LastSucceddedFlashHistoryItemId;
            }
            if (codingDataMaster != null)
                await _cacheService.InsertObject(string.Format(CodingKey, car.Fingerprint, "master"), codingDataMaster);
            if (codingDataSlave != null)
                await _cacheService.InsertObject(string.Format(CodingKey, car.Fingerprint, "slave"), codingDataSlave);
            await SaveCar(car);
            await _cacheService.InsertObject(LastConnectedCarKey, car.Fingerprint);
            return car;
        }

        public async Task<Car> GetLastConnectedCar() => await GetCarById(await _cacheService.GetObject<string>(LastConnectedCarKey));

        /// <summary>
        /// Sends the car to the backend and takes its answer (support, maps, products, engine,
        /// messages); then syncs the flash history, backs up the coding when the backend's copy
        /// differs and updates the app files. Offline (no answer) the stored car is returned.
        /// </summary>
        public async Task<Car> FetchInfo(Car car)
        {
            var user = _appContext.CurrentUser?.Context;
            var response = await _backendService.GetCarInfo(
                _clientRequestsFactory.CreateCarInfoRequest(car, user?.CustomerId?.ToString(), user?.Credentials?.Email));
            if (response == null)
            {
                Logger.Warn("No car info for {fingerprint}", car.Fingerprint);
                return car;
            }

            car.Supported = response.Supported;
            car.MinAppVersionSupport = response.MinAppVersionSupport;
            car.StockMap = StockMap.FromDto(response.StockMap);
            car.Changesets = ChangesetCollection.FromDto(response.Changesets);
            car.CustomMaps = CustomMapCollection.FromDto(response.CustomMaps);
            car.CustomCodeChangesets = CustomCodeChangesetCollection.FromDto(response.CustomCodes);
            if (response.ProductGroup != null)
                car.Products = ProductGroup.FromDto(response.ProductGroup);
            car.EngineCode = response.EngineCode ?? car.EngineCode;
            car.Name = response.CarName ?? car.Name;
            car.SyncMessages = response.Messages ?? new List<string>();
            car.LastServerSyncTimestamp = DateTime.UtcNow;

            await _flashHistoryService.Sync(car.Fingerprint, response.FlashHistoryIds ?? new List<string>());
            car.LastSucceddedFlashHistoryItemId = (await _flashHistoryService.GetLastSucceddedFlashHistoryItem(car.Fingerprint))?.Id;
            await BackupCoding(car, response.CodingBackupMd5, response.CodingBackupSlaveMd5);
            if (response.AppFiles != null)
                await _appFilesUpdater.UpdateAsync(response.AppFiles);

            return await SaveCar(car);
        }

        public async Task<Car> FetchMaps(string fingerprint)
        {
            var car = await GetCarById(fingerprint);
            var response = await _backendService.GetCarMaps(fingerprint);
            if (car == null || response == null)
                return car;
            car.StockMap = StockMap.FromDto(response.StockMap);
            car.Changesets = ChangesetCollection.FromDto(response.Changesets);
            car.CustomMaps = CustomMapCollection.FromDto(response.CustomMaps);
            return await SaveCar(car);
        }

        public Task<bool> IsCarImageExists(Car car) => Task.FromResult(File.Exists(GetImagePath(car.Fingerprint)));

        public async Task<Stream> GetCarImageAsync(Car car) => await GetCarImageAsync(car.Fingerprint);

        /// <summary>Null when the user set no picture.</summary>
        public async Task<MemoryStream> GetCarImageAsync(string fingerprint)
        {
            var path = GetImagePath(fingerprint);
            return File.Exists(path) ? new MemoryStream(await File.ReadAllBytesAsync(path)) : null;
        }

        public Task SetCarImageAsync(Car car, Stream image) => SetCarImageAsync(car.Fingerprint, image);

        public async Task SetCarImageAsync(string fingerprint, Stream image)
        {
            using var file = File.Create(GetImagePath(fingerprint));
            await image.CopyToAsync(file);
        }

        public async Task<bool> IsUserCarNameExists(Car car) => !string.IsNullOrWhiteSpace(await GetUserCarNameAsync(car));

        public async Task<string> GetUserCarNameAsync(Car car) => (await GetCarById(car.Fingerprint))?.UserCarName ?? car.UserCarName;

        public async Task SetUserCarNameAsync(Car car, string userCarName)
        {
            var stored = await GetCarById(car.Fingerprint) ?? car;
            stored.UserCarName = car.UserCarName = userCarName;
            await SaveCar(stored);
        }

        private async Task BackupCoding(Car car, string backendMd5, string backendSlaveMd5)
        {
            var master = await _cacheService.GetObject<byte[]>(string.Format(CodingKey, car.Fingerprint, "master"));
            var slave = await _cacheService.GetObject<byte[]>(string.Format(CodingKey, car.Fingerprint, "slave"));
            if (master == null || (master.ComputeMd5Hex() == backendMd5?.ToLowerInvariant() && (slave == null || slave.ComputeMd5Hex() == backendSlaveMd5?.ToLowerInvariant())))
                return;
            var id = await _backendService.SaveCodingBackup(_clientRequestsFactory.CreateSaveCodingBackupRequest(car.Fingerprint, master, slave));
            Logger.Info("Coding of {fingerprint} backed up: {id}", car.Fingerprint, id);
        }

        private async Task<List<string>> GetFingerprints() => (await _cacheService.GetObject<List<string>>(CarsKey))?.ToList() ?? new List<string>();

        private string GetImagePath(string fingerprint) => Path.Combine(_directoryPathFactory.GetDataPath(), $"car_{fingerprint}.img");
    }
}
