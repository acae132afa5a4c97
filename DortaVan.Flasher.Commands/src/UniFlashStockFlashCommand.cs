/*
 * Stock flash command: it forwards its fourteen services and StageType.Stock to
 * UniFlashStageFlashCommand and adds no behavior of its own.
 */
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

namespace DortaVan.Flasher.Commands;

public class UniFlashStockFlashCommand : UniFlashStageFlashCommand, IStockFlashCommand
{
    /// <summary>
    /// As in the stage commands, devModeAccessor is passed to the base before filesService,
    /// opposite to this parameter order.
    /// </summary>
    public UniFlashStockFlashCommand(
        IMapToFlashResolver mapToFlashResolver, 
        IDataService dataService,
        IDCANService dCANService, 
        ICarsService carsService, 
        ICarCompatabilityService carCompatabilityService, 
        IDirectoryPathFactory directoryPathFactory, 
        IDME8XYSumService dME8XYSumService, 
        IPurchaseService inAppPurchasesPurchasesAccessor, 
        IFilesService filesService,
        IDevModeAccessor devModeAccessor,
        IFlashHistoryService flashHistoryService,
        IAppContext appContext,
        ICarConnectionService carConnectionService,
        IUserDialogs userDialogs) 
        : base(StageType.Stock, mapToFlashResolver, dataService, dCANService, carsService, carCompatabilityService, directoryPathFactory, dME8XYSumService, inAppPurchasesPurchasesAccessor, devModeAccessor, filesService, flashHistoryService, appContext, carConnectionService, userDialogs)
    {
        // Runs after the base constructor, so Stage is Stock when construction ends.
        Stage = StageType.Stock;
    }
}
