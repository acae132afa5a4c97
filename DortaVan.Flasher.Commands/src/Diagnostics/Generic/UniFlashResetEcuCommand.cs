/*
 * Hard-resets the engine module over a car connection, and on cars with DualEcus the slave module
 * as well. The ignition is switched on for the duration if it was off. ExecuteAsync does the work
 * on a thread-pool task and stores the outcome in _lastResult, which GetResult returns. Errors are
 * logged and stored as an Error result instead of faulting the task.
 */
using System;
using System.Collections.Generic;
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

public class UniFlashResetEcuCommand : IResetEcuCommand
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly IDevModeAccessor _devModeAccessor;
    private readonly IAppContext _appContext;
    private readonly ICarConnectionService _carConnectionService;
    private readonly IDCANService _dCANService;

    /// <summary>
    /// volatile because the run's thread writes it and GetResult reads it from another thread. It
    /// is null until the first run completes.
    /// </summary>
    private volatile CommandResult _lastResult;

    public UniFlashResetEcuCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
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
                // Disposed at the end of the lambda on both success and failure, closing the
                // connection on every path.
                using var conn = await _carConnectionService.Connect(nameof(UniFlashResetEcuCommand), false);
                var car = await _dCANService.GetConnectedCar();
                // Remembered so the ignition is switched back off only when this command switched
                // it on.
                var wasIgnitionOn = RenvaTorHelper.GetIgnitionState();
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOnViaCas();
                }
                // Modules are reset in list order: DME_MASTER first, then DME_SLAVE when DualEcus
                // is set.
                var modules = new List<ModuleIds>{ModuleIds.DME_MASTER};
                if (car.DualEcus)
                {
                    Logger.Info("Hard resetting Slave as well!");
                    modules.Add(ModuleIds.DME_SLAVE);
                }
                foreach (var module in modules)
                {
                    Logger.Info("Hard reset module [{module}]...", module);
                    // Each module is initialized before ECUReset. A failure aborts the run, so the
                    // slave is never reached if the master fails.
                    if (!conn.Handler.SimpleModuleInitialization(module, false, true))
                    {
                        Logger.Error("Error! " + AppResources.Flash_Msg_CouldNotInitModule);
                        throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);
                    }
                    // Any code other than UDS_NRC_NONE counts as a failed reset and stops the
                    // loop.
                    if (conn.Handler.ECUReset(UDS_ResetMode.hardReset, module) != UDS_ErrorCodes.UDS_NRC_NONE)
                    {
                        Logger.Error("Error! " + AppResources.Flash_Msg_CouldNotResetEcu);
                        throw new Exception(AppResources.Flash_Msg_CouldNotResetEcu);
                    }
                    Logger.Info("Module [{moduleId}] hard reset successful!", module);
                }
                // Runs only after every module was reset.
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOffViaCas();
                }
                _lastResult = new CommandResult
                {
                    Message = AppResources.Flash_Msg_ResetEcu_Success,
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
    /// Returns null if no run has completed yet. During a run it still returns the previous run's
    /// result.
    /// </summary>
    public CommandResult GetResult()
    {
        return _lastResult;
    }
}
