using System;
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
using UNI_Flash.Utils;

namespace DortaVan.Flasher.Commands;

/// <summary>
/// Full stock restore: flashes the stock map without custom code or options, then writes the
/// coding backup back, which leaves the ECU as it came.
/// </summary>
public class UniFlashFullStockRestoreFlashCommand : UniFlashStageFlashCommand, IRestoreBackupCommand
{
    public UniFlashFullStockRestoreFlashCommand(IMapToFlashResolver mapToFlashResolver, IDataService dataService, IDCANService dCANService, ICarsService carsService,
        ICarCompatabilityService carCompatabilityService, IDirectoryPathFactory directoryPathFactory, IDME8XYSumService dME8XYSumService, IPurchaseService purchaseService,
        IFilesService filesService, IDevModeAccessor devModeAccessor, IFlashHistoryService flashHistoryService, IAppContext appContext, ICarConnectionService carConnectionService,
        IUserDialogs userDialogs)
        : base(StageType.Stock, mapToFlashResolver, dataService, dCANService, carsService, carCompatabilityService, directoryPathFactory, dME8XYSumService, purchaseService, devModeAccessor, filesService, flashHistoryService, appContext, carConnectionService, userDialogs)
    {
    }

    protected override async Task<byte[]> GetMapData(Car car, FlashHistoryItem item)
    {
        TargetCustomCodeVersion = null;
        Init(null);
        return await base.GetMapData(car, item);
    }

    protected override async Task OnFlashed(Car car, FlashHistoryItem item, UniFlashModuleInfo moduleInfo)
    {
        OnLogMessageArrived(AppResources.Flash_Msg_RecodingModule);
        UniFlashHelper.RestoreCoding(await GetCodingFilePath(moduleInfo), moduleInfo.ModuleInfo, p => OnProgressChanged(95 + p * 4 / 100));
        foreach (var ecu in car.Ecus)
            ecu.IsActive = false;
        await base.OnFlashed(car, item, moduleInfo);
    }
}
