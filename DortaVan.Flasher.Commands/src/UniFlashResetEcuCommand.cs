/*
 * Hard-resets the main module and, when the connected car reports dual ECUs, the second instance.
 * The caller reads the outcome through GetResult after awaiting ExecuteAsync. The work runs on the
 * thread pool under a car connection that is disposed at the end. Each module is initialized and
 * then sent a hard ECUReset. The first failure stops the loop, so later modules are left
 * untouched, and becomes an Error result carrying the message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.Files;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;
using UNI_Flash;

namespace DortaVan.Flasher.Commands;

public class UniFlashResetEcuCommand : IResetEcuCommand
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IDevModeAccessor _devModeAccessor;
    private readonly IAppContext _appContext;
    private readonly ICarConnectionService _carConnectionService;
    private readonly IDCANService _dCANService;

    public UniFlashResetEcuCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
    {
        _devModeAccessor = devModeAccessor;
        _appContext = appContext;
        _carConnectionService = carConnectionService;
        _dCANService = dCANService;
    }

    /// <summary>
    /// Volatile because the task writes it and GetResult reads it. It is never cleared, so it shows
    /// the last finished run.
    /// </summary>
    private volatile CommandResult? _lastResult;

    public Task ExecuteAsync()
    {
        return Task.Run(async () => 
        {
            try
            {
                using var conn = await _carConnectionService.Connect(nameof(UniFlashResetEcuCommand), needsMasterModule: false);

                var connectedCar = await _dCANService.GetConnectedCar();

                //Main Module
                List<ModuleIds> moduleIds = new List<ModuleIds>() { ModuleIds.UDS_INSTANCE };
                // As in the adaptation reset, a null connectedCar throws here and ends as an Error
                // result.
                if (connectedCar.DualEcus)
                {
                    Logger.Info("Hard resetting Slave as well!");

                    moduleIds.Add(ModuleIds.UDS_INSTANCE2);
                }

                foreach (var moduleId in moduleIds)
                {
                    Logger.Info("Hard reset module [{module}]...", moduleId);
                    
                    // The reset is attempted only on a module whose Initialize returned true.
                    if (!conn.Handler.Initialize(moduleId, false, true))
                    {
                        throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);
                    }
                    // Unlike the adaptation routines, the reset goes through conn.Handler and
                    // names the module explicitly.
                    if (conn.Handler.ECUReset(UDS_ResetMode.UDS_RESET_HARD, moduleId) != UDS_ErrorCodes.ERR_OK)
                    {
                        throw new Exception(AppResources.Flash_Msg_CouldNotResetEcu);
                    }

                    Logger.Info("Module [{moduleId}] hard reset successful!", moduleId);
                }

                // Set only after every module in the list reset with ERR_OK.
                _lastResult = new CommandResult() 
                {
                    Message = AppResources.Flash_Msg_ResetEcu_Success,
                    Result = CommandResultType.Completed,
                };
            }
            catch (Exception ex)
            {
                // Init or reset failures carry their localized message, and connection exceptions
                // carry their own.
                _lastResult = new CommandResult()
                {
                    Message = ex.Message,
                    Result = CommandResultType.Error,
                };
            }
        });
    }

    public CommandResult? GetResult()
    {
        return _lastResult;
    }
}
