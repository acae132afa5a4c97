/*
 * Restores a module's coding from a backup file as the ExecuteInternal step of
 * UniFlashCommandSupport. It reports log messages and progress along the way. It switches the
 * ignition on if needed and finds the backup through GetCodingFilePath, requiring the file to
 * exist. It then passes the file to UniFlashHelper.RestoreCoding and sets ResultLastRun to true
 * once that call returns.
 */
using System;
using System.Threading.Tasks;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.Ecu.Engine;
using DortaVan.Files;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.FlasherState;
using DortaVan.Localization.Resources;
using NLog;
using UNI_Flash;
using UNI_Flash.Utils;
using Acr.UserDialogs;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic;

public class UniFlashRestoreCodingCommand : UniFlashCommandSupport, IRestoreCodingCommand
{

    public UniFlashRestoreCodingCommand(IDataService dataService, IDCANService dCANService, ICarDirectoryPathFactory directoryPathFactory, IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService,IUserDialogs userDialogs, IEngineMetadataResolver engineMetadataResolver) : base(dataService, dCANService, directoryPathFactory, devModeAccessor, appContext, carConnectionService, userDialogs, engineMetadataResolver)
    {
    }

    /// <summary>
    /// Ignores the options; the coding comes only from the backup file.
    /// </summary>
    public override void Init(CustomOptionsUserConfiguration customOptions)
    {
    }

    protected override async Task ExecuteInternal(UniFlashModuleInfo moduleInfo)
    {
        var wasIgnitionOn = RenvaTorHelper.GetIgnitionState();
        if (!wasIgnitionOn)
        {
            RenvaTorHelper.RetryIgnitionOnViaCas();
        }
        OnLogMessageArrived(AppResources.Flash_Msg_PerformingCoding);
        OnProgressChanged(10);
        OnLogMessageArrived(AppResources.Flash_Msg_LoadingCodingBackup);
        var filePath = await GetCodingFilePath(moduleInfo);
        // A missing backup is logged to both NLog and the message stream, then thrown before any
        // recoding starts.
        if (!System.IO.File.Exists(filePath))
        {
            Logger.Error("Error! " + AppResources.Flash_Msg_CodingBackupNotFound);
            OnLogMessageArrived(AppResources.Flash_Msg_CodingBackupNotFound);
            throw new Exception(AppResources.Flash_Msg_CodingBackupNotFound);
        }
        OnProgressChanged(20);
        OnLogMessageArrived(AppResources.Flash_Msg_CodingBackupLoaded);
        OnLogMessageArrived(AppResources.Flash_Msg_RecodingModule);
        // Maps the helper's progress into the 20 to 100 band as 20 + (progress*80/100 - 1).
        // Progress 0 gives 19, 50 gives 59, and 100 gives 99. The explicit 100 afterwards
        // completes the bar.
        UniFlashHelper.RestoreCoding(filePath, moduleInfo.ModuleInfo, progress =>
        {
            OnProgressChanged(20 +(progress*80/100 - 1));
        });
        OnLogMessageArrived(AppResources.Flash_Msg_Done);
        OnProgressChanged(100);
        // Set only after RestoreCoding returns, so an exception in any earlier step leaves it
        // unchanged.
        ResultLastRun = true;
        if (!wasIgnitionOn)
        {
            RenvaTorHelper.RetryIgnitionOffViaCas();
        }
    }
}
