using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.FlasherState;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Localization.Resources;
using Newtonsoft.Json;
using UNI_Flash.Utils;

namespace DortaVan.Flasher.Commands
{
    /// <summary>
    /// Flashes a map of the car for Stage: checks the licence the stage needs, resolves the map
    /// (MapId, or the stage's changeset, asking the user when there are several), downloads and
    /// decrypts it, applies custom code and options, corrects its checksums (DME8XYSum), writes it
    /// to the DME and stores a flash history item of the run.
    /// </summary>
    public class UniFlashStageFlashCommand : UniFlashFlashingCommandSupport
    {
        private readonly IMapToFlashResolver _mapToFlashResolver;
        private readonly ICarsService _carsService;
        private readonly IDME8XYSumService _dme8XYSumService;
        private readonly IPurchaseService _purchaseService;
        protected readonly IFilesService FilesService;
        private readonly IFlashHistoryService _flashHistoryService;

        public UniFlashStageFlashCommand(StageType stage, IMapToFlashResolver mapToFlashResolver, IDataService dataService, IDCANService dCANService, ICarsService carsService,
            ICarCompatabilityService carCompatabilityService, IDirectoryPathFactory directoryPathFactory, IDME8XYSumService dME8XYSumService, IPurchaseService purchaseService,
            IDevModeAccessor devModeAccessor, IFilesService filesService, IFlashHistoryService flashHistoryService, IAppContext appContext, ICarConnectionService carConnectionService,
            IUserDialogs userDialogs)
            : base(carCompatabilityService, dataService, dCANService, directoryPathFactory, devModeAccessor, appContext, carConnectionService, userDialogs, null)
        {
            Stage = stage;
            _mapToFlashResolver = mapToFlashResolver;
            _carsService = carsService;
            _dme8XYSumService = dME8XYSumService;
            _purchaseService = purchaseService;
            FilesService = filesService;
            _flashHistoryService = flashHistoryService;
        }

        /// <summary>The changeset (or stock map, custom map) to flash; 0 lets the command choose.</summary>
        public int MapId { get; set; }

        protected override async Task ExecuteInternal(UniFlashModuleInfo moduleInfo)
        {
            var car = await DCANService.GetConnectedCar() ?? throw new InvalidOperationException(AppResources.Flash_Msg_PleaseConnectOBD);
            var item = new FlashHistoryItem
            {
                Id = Guid.NewGuid().ToString(), StageType = Stage, MasterEcu = true, StartedAtUtc = DateTime.UtcNow,
                CustomCodeVersion = TargetCustomCodeVersion, CustomOptions = CustomOptions == null ? null : JsonConvert.SerializeObject(CustomOptions),
            };
            try
            {
                await CheckLicence(car);
                OnLogMessageArrived(AppResources.Flash_Progress_Preparing);
                OnProgressChanged(5);
                var data = await PrepareMap(await GetMapData(car, item), car, moduleInfo);
                var sum = _dme8XYSumService.Execute(data, data.Length, false);
                Logger.Info("Checksums: {sum}", sum);
                if (sum.ResultCode != 0)
                    throw new InvalidOperationException($"Checksums of the map could not be corrected: {sum}");
                OnProgressChanged(20);
                OnLogMessageArrived(AppResources.Flash_Status_Segment);
                UniFlashHelper.WriteFlash(moduleInfo.ModuleInfo, UniFlashHelper.FlashStart, data, p => OnProgressChanged(20 + p * 75 / 100));
                OnLogMessageArrived(AppResources.Flash_Progress_Finishing);
                await OnFlashed(car, item, moduleInfo);
                item.Success = ResultLastRun = true;
                item.Details = $"{data.Length} bytes";
            }
            catch (Exception ex)
            {
                item.Details = ex.Message;
                throw;
            }
            finally
            {
                item.FinishedAtUtc = DateTime.UtcNow;
                await _flashHistoryService.AppendFlashHistoryItem(car.Fingerprint, item);
            }
            OnProgressChanged(100);
        }

        /// <summary>The map of the stage, downloaded first when it is not stored yet.</summary>
        protected virtual async Task<byte[]> GetMapData(Car car, FlashHistoryItem item)
        {
            var stock = car.StockMap ?? throw new InvalidOperationException(AppResources.Flash_Msg_StockFileNotFound);
            if (Stage == StageType.Stock || Stage == StageType.Activated || MapId == stock.Id)
            {
                item.MapId = stock.Id;
                await EnsureDownloaded(car, null);
                return await FilesService.GetData(car.Fingerprint, stock) ?? throw new InvalidOperationException(AppResources.Flash_Msg_StockFileNotFound);
            }
            var changeset = await ResolveChangeset(car) ?? throw new InvalidOperationException(AppResources.Flash_Msg_StageFileNotFound);
            item.MapId = item.ChangesetId = changeset.Id;
            item.VersionName = changeset.VersionName;
            item.VersionNumber = changeset.VersionNumber;
            await EnsureDownloaded(car, changeset);
            return await FilesService.Combine(car.Fingerprint, stock, changeset);
        }

        /// <summary>A stage flash needs its stage licence; stock needs none, activation the flasher licence.</summary>
        protected virtual async Task CheckLicence(Car car)
        {
            if (Stage == StageType.Stock)
                return;
            await _purchaseService.SyncNotSavedPurchases(car.Fingerprint);
            var purchases = await _purchaseService.GetPurchases(car.Fingerprint) ?? new List<InAppPurchase>();
            var licensed = Stage switch
            {
                StageType.Stage1 => purchases.HasStage1(),
                StageType.Stage2 or StageType.Stage2_5 => purchases.HasStage2(),
                StageType.Stage3 => purchases.HasStage3(),
                _ => purchases.HasFlasherLicense(),
            };
            if (!licensed)
                throw new UnauthorizedAccessException(Stage == StageType.Activated ? AppResources.Message_Activate_BuyLicenseFirst : AppResources.Message_BuyStage_BuyFlasherLicenseFirst);
        }

        /// <summary>After a successful flash: the car remembers it (and is activated by any flash of the flasher).</summary>
        protected virtual async Task OnFlashed(Car car, FlashHistoryItem item, UniFlashModuleInfo moduleInfo)
        {
            car.LastSucceddedFlashHistoryItemId = item.Id;
            if (Stage != StageType.Stock)
            {
                foreach (var ecu in car.Ecus)
                    ecu.IsActive = true;
            }
            await _carsService.SaveCar(car);
        }

        private async Task<Changeset> ResolveChangeset(Car car)
        {
            if (MapId != 0)
                return car.Changesets?.GetChangeset(MapId);
            var candidates = car.Changesets?.GetChangesetsByType(Stage) ?? new List<Changeset>();
            if (candidates.Count <= 1)
                return candidates.FirstOrDefault();
            var chosen = await _mapToFlashResolver.Resolve(candidates.Select(c => c.ToString()).ToArray());
            return candidates.FirstOrDefault(c => c.ToString() == chosen);
        }

        private async Task EnsureDownloaded(Car car, Changeset changeset)
        {
            if (await FilesService.Exists(car.VIN, car.Fingerprint, car.StockMap) && (changeset == null || await FilesService.Exists(car.VIN, car.Fingerprint, changeset)))
                return;
            OnLogMessageArrived(AppResources.Flash_Progress_Preparing);
            await FilesService.DownloadFiles(car.VIN, car.Fingerprint, car.StockMap, changeset == null ? new Changeset[0] : new[] { changeset }, new CustomMap[0], new CustomCodeChangeset[0]);
        }
    }
}
