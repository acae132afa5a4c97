/*
 * Stage-one flash command: it adds no behavior of its own and only forwards its fourteen services,
 * plus StageType.Stage1, to UniFlashStageFlashCommand. The base call passes devModeAccessor before
 * filesService, the reverse of this constructor's parameter order.
 */
using Acr.UserDialogs;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.Files;
using DortaVan.Flasher.Commands.Models;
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
using NLog;
using UNI_Flash.Utils;

namespace DortaVan.Flasher.Commands;

public class UniFlashStageFirstFlashCommand : UniFlashStageFlashCommand, IStageFirstFlashCommand
{
    public UniFlashStageFirstFlashCommand(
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
        : base(StageType.Stage1, mapToFlashResolver, dataService, dCANService, carsService, carCompatabilityService, directoryPathFactory, dME8XYSumService, inAppPurchasesPurchasesAccessor, devModeAccessor, filesService, flashHistoryService, appContext, carConnectionService, userDialogs)
    {
        // The base constructor runs first, so this assignment leaves Stage at Stage1 whatever the
        // base did with the value it was given.
        Stage = StageType.Stage1;
    }
}
