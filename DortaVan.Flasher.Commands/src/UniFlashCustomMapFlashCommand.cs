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

/// <summary>Flashes a custom map file of the user (FileDescriptor) with the flasher licence.</summary>
public class UniFlashCustomMapFlashCommand : UniFlashStageFlashCommand, ICustomMapFlashCommand
{
    public UniFlashCustomMapFlashCommand(IMapToFlashResolver mapToFlashResolver, IDataService dataService, IDCANService dCANService, ICarsService carsService,
        ICarCompatabilityService carCompatabilityService, IDirectoryPathFactory directoryPathFactory, IDME8XYSumService dME8XYSumService, IPurchaseService purchaseService,
        IFilesService filesService, IDevModeAccessor devModeAccessor, IFlashHistoryService flashHistoryService, IAppContext appContext, ICarConnectionService carConnectionService,
        IUserDialogs userDialogs)
        : base(StageType.Custom, mapToFlashResolver, dataService, dCANService, carsService, carCompatabilityService, directoryPathFactory, dME8XYSumService, purchaseService, devModeAccessor, filesService, flashHistoryService, appContext, carConnectionService, userDialogs)
    {
    }

    public FileDescriptor FileDescriptor { get; set; }

    protected override async Task<byte[]> GetMapData(Car car, FlashHistoryItem item)
    {
        var map = FileDescriptor ?? throw new InvalidOperationException(AppResources.Flash_Msg_ChooseMap);
        item.MapId = map.Id;
        item.VersionName = map.Filename;
        return await FileDecryptor.Decrypt(map) ?? throw new InvalidOperationException(AppResources.Flash_Msg_StageFileNotFound);
    }
}
