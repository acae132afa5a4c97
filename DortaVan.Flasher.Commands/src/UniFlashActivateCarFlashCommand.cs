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
/// Activation: flashes the car's stock map with the flasher licence, which marks its ECUs
/// activated.
/// </summary>
public class UniFlashActivateCarFlashCommand : UniFlashStageFlashCommand, IActivateCarFlashCommand
{
    public UniFlashActivateCarFlashCommand(IMapToFlashResolver mapToFlashResolver, IDataService dataService, IDCANService dCANService, ICarsService carsService,
        ICarCompatabilityService carCompatabilityService, IDirectoryPathFactory directoryPathFactory, IDME8XYSumService dME8XYSumService, IPurchaseService purchaseService,
        IFilesService filesService, IDevModeAccessor devModeAccessor, IFlashHistoryService flashHistoryService, IAppContext appContext, ICarConnectionService carConnectionService,
        IUserDialogs userDialogs)
        : base(StageType.Activated, mapToFlashResolver, dataService, dCANService, carsService, carCompatabilityService, directoryPathFactory, dME8XYSumService, purchaseService, devModeAccessor, filesService, flashHistoryService, appContext, carConnectionService, userDialogs)
    {
    }
}
