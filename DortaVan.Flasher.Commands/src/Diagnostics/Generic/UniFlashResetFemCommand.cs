/*
 * Hard-resets the single module ModuleIds.CAS over a car connection. It connects, switches the
 * ignition on if it was off, initializes the module, sends a UDS hard reset, and restores the
 * ignition. The outcome is stored in _lastResult for GetResult. Failures are logged and stored as
 * an Error result, so the task returned by ExecuteAsync completes normally either way.
 */
using System;
using System.Threading.Tasks;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic;

public class UniFlashResetFemCommand : IResetFemCommand
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly IDevModeAccessor _devModeAccessor;
    private readonly IAppContext _appContext;
    private readonly ICarConnectionService _carConnectionService;
    private readonly IDCANService _dCANService;

    /// <summary>
    /// volatile because the run's thread writes it and GetResult reads it from another thread. It
    /// is null before the first completed run.
    /// </summary>
    private volatile CommandResult _lastResult;

    public UniFlashResetFemCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
    {
        _devModeAccessor = devModeAccessor;
        _appContext = appContext;
        _carConnectionService = carConnectionService;
        _dCANService = dCANService;
    }

    public Task ExecuteAsync()
    {
        return Task.Run(async () =>
        {
            try
            {
                // Disposed on both success and failure when the lambda leaves this scope.
                using var conn = await _carConnectionService.Connect(nameof(UniFlashResetFemCommand), false);
                var car = await _dCANService.GetConnectedCar();
                // Kept so the ignition is switched off again only if this command switched it on.
                var wasIgnitionOn = RenvaTorHelper.GetIgnitionState();
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOnViaCas();
                }
                // This one module is the only reset target; the car's DualEcus flag plays no part
                // here.
                var compatibleEcu = ModuleIds.CAS;
                Logger.Info("Hard reset module [{module}]...", compatibleEcu);
                // The module must initialize before ECUReset is sent; otherwise the run ends with
                // an Error result.
                if (!conn.Handler.SimpleModuleInitialization(compatibleEcu, false, true))
                {
                    Logger.Error("Error! " + AppResources.Flash_Msg_CouldNotInitModule);
                    throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);
                }
                // Any code other than UDS_NRC_NONE is treated as a failed reset.
                if (conn.Handler.ECUReset(UDS_ResetMode.hardReset, compatibleEcu) != UDS_ErrorCodes.UDS_NRC_NONE)
                {
                    Logger.Error("Error! " + AppResources.Flash_Msg_CouldNotResetEcu);
                    throw new Exception(AppResources.Flash_Msg_CouldNotResetEcu);
                }
                Logger.Info("Module [{moduleId}] hard reset successful!", compatibleEcu);
                // Reached only after a successful reset.
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOffViaCas();
                }
                _lastResult = new CommandResult
                {
                    Message = AppResources.Flash_Msg_ResetFem_Success,
                    Result = CommandResultType.Completed
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error!");
                _lastResult = new CommandResult
                {
                    Message = ex.Message,
                    Result = CommandResultType.Error
                };
            }
        });
    }

    /// <summary>
    /// Returns the last stored result, or null before any run completes.
    /// </summary>
    public CommandResult GetResult()
    {
        return _lastResult;
    }
}
