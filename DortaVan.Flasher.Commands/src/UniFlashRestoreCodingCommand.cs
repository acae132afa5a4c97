/*
 * Restores a module's coding from a backup file and reports log messages and progress through the
 * base class's events. ExecuteInternal gets the backup path from the module info and fails if no
 * file is there. It then hands the file to UniFlashHelper.RestoreCoding, scaling that helper's
 * progress into the range after 20, and reports 100 at the end. ResultLastRun is set to true only
 * when every step has finished.
 */
using System;
using System.IO;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.Files;
using DortaVan.Flasher.Commands.Models;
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

namespace DortaVan.Flasher.Commands;

public class UniFlashRestoreCodingCommand : UniFlashCommandSupport, IRestoreCodingCommand
{
    public UniFlashRestoreCodingCommand(
        IDataService dataService, 
        IDCANService dCANService, 
        IDirectoryPathFactory directoryPathFactory,
        IDevModeAccessor devModeAccessor, 
        IAppContext appContext, 
        ICarConnectionService carConnectionService,
        IUserDialogs userDialogs) 
        : base(dataService, dCANService, directoryPathFactory, devModeAccessor, appContext, carConnectionService, userDialogs)
    {
    }

    /// <summary>
    /// Intentionally empty: this command takes no custom options.
    /// </summary>
    public override void Init(BaseCustomOptions customOptions)
    {
    }

    protected override void ExecuteInternal(UniFlashModuleInfo moduleInfo)
    {
        OnLogMessageArrived(AppResources.Flash_Msg_PerformingCoding);
        OnProgressChanged(10);

        OnLogMessageArrived(AppResources.Flash_Msg_LoadingCodingBackup);
        // The path comes from the base class's GetCodingFilePath for this module.
        string codingFilePath = GetCodingFilePath(moduleInfo);
        
        // A missing backup is logged and then thrown, so ResultLastRun is not set by this run.
        if (!File.Exists(codingFilePath))
        {
            OnLogMessageArrived(AppResources.Flash_Msg_CodingBackupNotFound);
            throw new Exception(AppResources.Flash_Msg_CodingBackupNotFound);
        }

        OnProgressChanged(20);
        OnLogMessageArrived(AppResources.Flash_Msg_CodingBackupLoaded);

        OnLogMessageArrived(AppResources.Flash_Msg_RecodingModule);
        // Helper progress p maps to 20 + p*80/100 - 1. For example, p=0 gives 19, p=50 gives 59
        // and p=100 gives 99, and the final 100 is reported below. The ! asserts that
        // moduleInfo.ModuleInfo is not null.
        UniFlashHelper.RestoreCoding(codingFilePath, moduleInfo.ModuleInfo!, (progress) => OnProgressChanged(20 + progress * 80/100 - 1));

        OnLogMessageArrived(AppResources.Flash_Msg_Done);
        OnProgressChanged(100);

        // Reached only when the restore call returned without throwing.
        ResultLastRun = true;
    }
}
