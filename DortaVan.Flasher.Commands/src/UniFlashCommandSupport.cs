using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.Ecu.Engine;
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
using UNI_Flash.Utils;
using static DiagProtocolInterface.DiagProtocolBase;

namespace DortaVan.Flasher.Commands
{
    /// <summary>
    /// Base of the continuous commands: connects the car, reads the master DME, keeps a backup of
    /// its coding (once per module), runs ExecuteInternal and reports progress, log lines and the
    /// outcome (Completed). Without an override ExecuteInternal reads the DME's flash (partial ECU)
    /// or its calibration part into a file in the car's folder.
    /// </summary>
    public abstract class UniFlashCommandSupport : IContinousFlasherCommand
    {
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const uint PartialEcuSize = 0x20000, CalibrationSize = 0x10000;

        protected readonly IDataService DataService;
        protected readonly IDCANService DCANService;
        protected readonly IDirectoryPathFactory DirectoryPathFactory;
        protected readonly IDevModeAccessor DevModeAccessor;
        protected readonly IAppContext AppContext;
        private readonly ICarConnectionService _carConnectionService;
        protected readonly IUserDialogs UserDialogs;
        private readonly IEngineMetadataResolver _engineMetadataResolver;
        private volatile CommandResult _lastResult;

        protected UniFlashCommandSupport(IDataService dataService, IDCANService dCANService, IDirectoryPathFactory directoryPathFactory, IDevModeAccessor devModeAccessor,
            IAppContext appContext, ICarConnectionService carConnectionService, IUserDialogs userDialogs, IEngineMetadataResolver engineMetadataResolver)
        {
            DataService = dataService;
            DCANService = dCANService;
            DirectoryPathFactory = directoryPathFactory;
            DevModeAccessor = devModeAccessor;
            AppContext = appContext;
            _carConnectionService = carConnectionService;
            UserDialogs = userDialogs;
            _engineMetadataResolver = engineMetadataResolver;
        }

        public event EventHandler<bool> Completed;
        public event EventHandler<int> ProgressChanged;
        public event EventHandler<string> LogMessageArrived;

        /// <summary>Set by ExecuteInternal when the job is done.</summary>
        public bool ResultLastRun { get; set; }

        public virtual IReadOnlyList<string> GetCustomOptions() => Array.Empty<string>();

        public abstract void Init(CustomOptionsUserConfiguration customOptions);

        public CommandResult GetResult() => _lastResult;

        public Task ExecuteAsync()
        {
            return Task.Run(async () =>
            {
                _lastResult = null;
                ResultLastRun = false;
                try
                {
                    using (var connection = await _carConnectionService.Connect(GetType().Name, false))
                    {
                        if (connection.Failed)
                            throw new InvalidOperationException(AppResources.Flash_Msg_PleaseConnectOBD, connection.Reason);
                        var car = await DCANService.GetConnectedCar();
                        OnLogMessageArrived(AppResources.Flash_Status_Preparing_ECU);
                        var moduleInfo = _engineMetadataResolver == null
                            ? await RenvaTorHelper.ReadVehicleInternal(UserDialogs, ModuleIds.DME_MASTER, car?.GetFallbackSgbdIndex(), true, false, false)
                            : await RenvaTorHelper.ReadVehicleInternal(_engineMetadataResolver, UserDialogs, ModuleIds.DME_MASTER, car?.GetFallbackSgbdIndex(), true, false, false, false);
                        await BackupCoding(moduleInfo);
                        await ExecuteInternal(moduleInfo);
                    }
                    _lastResult = new CommandResult(ResultLastRun ? AppResources.Flash_Msg_Success : AppResources.Flash_Msg_Done,
                        ResultLastRun ? CommandResultType.Completed : CommandResultType.Error);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "{command} failed", GetType().Name);
                    OnLogMessageArrived(ex.Message);
                    ResultLastRun = false;
                    _lastResult = new CommandResult(ex.Message, CommandResultType.Error);
                }
                Completed?.Invoke(this, ResultLastRun);
            });
        }

        protected virtual async Task ExecuteInternal(UniFlashModuleInfo moduleInfo)
        {
            var calibration = this is IReadEcuCalibrationCommand;
            OnLogMessageArrived(AppResources.Flash_Status_Reading_ECU_Binary);
            var data = UniFlashHelper.ReadMemory(moduleInfo.ModuleInfo, UniFlashHelper.FlashStart, calibration ? CalibrationSize : PartialEcuSize, OnProgressChanged);
            var path = Path.Combine(GetCarFolder(moduleInfo), $"{moduleInfo.ModuleInfo.VIN}_{(calibration ? "calibration" : "partial")}_{DateTime.UtcNow:yyyyMMddHHmmss}.bin");
            await File.WriteAllBytesAsync(path, data);
            Logger.Info("ECU read into {path}", path);
            OnLogMessageArrived(AppResources.Flash_Msg_Done);
            ResultLastRun = true;
        }

        /// <summary>The coding backup of the module, taken the first time a command reads it.</summary>
        protected Task<string> GetCodingFilePath(UniFlashModuleInfo moduleInfo)
        {
            return Task.FromResult(Path.Combine(GetCarFolder(moduleInfo), $"{moduleInfo.ModuleInfo.serialNo}_{moduleInfo.ModuleInfo.moduleId}.coding"));
        }

        protected void OnLogMessageArrived(string message)
        {
            Logger.Info(message);
            LogMessageArrived?.Invoke(this, message);
        }

        protected void OnProgressChanged(int progress) => ProgressChanged?.Invoke(this, progress);

        private string GetCarFolder(UniFlashModuleInfo moduleInfo) => DirectoryPathFactory is ICarDirectoryPathFactory carPaths
            ? carPaths.GetCarMapsPath(moduleInfo.ModuleInfo.VIN)
            : DirectoryPathFactory.GetMapsPath();

        private async Task BackupCoding(UniFlashModuleInfo moduleInfo)
        {
            var path = await GetCodingFilePath(moduleInfo);
            if (File.Exists(path) || moduleInfo.IsBootMode)
                return;
            OnLogMessageArrived(AppResources.Flash_Status_Reading_Coding);
            await File.WriteAllBytesAsync(path, UniFlashHelper.ReadCoding(moduleInfo.ModuleInfo));
            OnLogMessageArrived(AppResources.Flash_Status_Coding_Stored);
        }
    }
}
