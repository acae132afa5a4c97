/*
 * Hard-resets the single UDS_FEM module, with no dual-ECU handling. ExecuteAsync runs on the
 * thread pool under a car connection that is disposed at the end. It initializes the module, sends
 * a hard ECUReset, and stores either a Completed result with a FEM-specific message or an Error
 * result with the exception message. GetResult then returns it.
 */
using System;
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

public class UniFlashResetFemCommand : IResetFemCommand
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IDevModeAccessor _devModeAccessor;
    private readonly IAppContext _appContext;
    private readonly ICarConnectionService _carConnectionService;
    private readonly IDCANService _dCANService;

    public UniFlashResetFemCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
    {
        _devModeAccessor = devModeAccessor;
        _appContext = appContext;
        _carConnectionService = carConnectionService;
        _dCANService = dCANService;
    }

    /// <summary>
    /// Volatile because the task writes it and GetResult reads it. It is not cleared between runs.
    /// </summary>
    private volatile CommandResult? _lastResult;

    public Task ExecuteAsync()
    {
        return Task.Run(async () => 
        {
            try
            {
                using var conn = await _carConnectionService.Connect(nameof(UniFlashResetFemCommand), needsMasterModule: false);

                // The returned car is not used. If the call throws, the run still ends as an Error
                // result.
                await _dCANService.GetConnectedCar();

                // This is always the only module touched, whatever the connected car reports.
                ModuleIds moduleId = ModuleIds.UDS_FEM;

                Logger.Info("Hard reset module [{module}]...", moduleId);
                
                // A false return stops the run before any reset is sent.
                if (!conn.Handler.Initialize(moduleId, false, true))
                {
                    throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);
                }
                if (conn.Handler.ECUReset(UDS_ResetMode.UDS_RESET_HARD, moduleId) != UDS_ErrorCodes.ERR_OK)
                {
                    throw new Exception(AppResources.Flash_Msg_CouldNotResetEcu);
                }

                Logger.Info("Module [{moduleId}] hard reset successful!", moduleId);

                // Uses the FEM success text rather than the ECU reset one.
                _lastResult = new CommandResult() 
                {
                    Message = AppResources.Flash_Msg_ResetFem_Success,
                    Result = CommandResultType.Completed,
                };
            }
            catch (Exception ex)
            {
                // Any failure, including the connection or the car lookup, ends up here with its
                // message.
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
