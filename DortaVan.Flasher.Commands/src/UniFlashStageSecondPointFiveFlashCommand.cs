/*
 * Takes the same fourteen services as the other stage commands and forwards them unchanged to the
 * base constructor. StageType.Stage2_5 is the only thing that sets this command apart, and it is
 * given both to the base and to Stage.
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

/// <summary>
/// Stage 2.5 flash; the flow is the shared UniFlashStageFlashCommand one, chosen by
/// StageType.Stage2_5.
/// </summary>
public class UniFlashStageSecondPointFiveFlashCommand : UniFlashStageFlashCommand, IStageSecondPointFiveFlashCommand
{
    /// <summary>
    /// The argument order in the base call differs from this parameter list: devModeAccessor goes
    /// before filesService. A new parameter must be placed to match the base constructor.
    /// </summary>
    public UniFlashStageSecondPointFiveFlashCommand(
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
        : base(StageType.Stage2_5, mapToFlashResolver, dataService, dCANService, carsService, carCompatabilityService, directoryPathFactory, dME8XYSumService, inAppPurchasesPurchasesAccessor, devModeAccessor, filesService, flashHistoryService, appContext, carConnectionService, userDialogs)
    {
        // Runs after the base constructor, so Stage reads Stage2_5 once construction ends,
        // whatever the base assigned.
        Stage = StageType.Stage2_5;
    }
}
