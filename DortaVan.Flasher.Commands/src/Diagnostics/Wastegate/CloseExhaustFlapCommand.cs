/*
 * Closes the exhaust flap through RenvaTorHelper over a car connection. If the ignition was off,
 * it is switched on for the call and then off again. ExecuteAsync runs on a thread-pool task and
 * records Completed or Error in _lastResult, which GetResult returns. Any exception is logged and
 * turned into the Error result rather than faulting the task.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Commands.Diagnostics.Wastegate;

public class CloseExhaustFlapCommand : ICloseExhaustFlapCommand
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly IDevModeAccessor _devModeAccessor;
    private readonly IAppContext _appContext;
    private readonly ICarConnectionService _carConnectionService;
    private readonly IDCANService _dCANService;

    /// <summary>
    /// volatile because the run's thread writes it and GetResult reads it from another thread. It
    /// is null until a run completes.
    /// </summary>
    private volatile CommandResult _lastResult;

    public CloseExhaustFlapCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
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
                // Kept open only for the lambda's scope and disposed on every path.
                using var _ = await _carConnectionService.Connect(nameof(CloseExhaustFlapCommand), false);
                var car = await _dCANService.GetConnectedCar();
                // Remembered so the ignition is returned to off only if this command switched it
                // on.
                var wasIgnitionOn = RenvaTorHelper.GetIgnitionState();
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOnViaCas();
                }
                var result = RenvaTorHelper.RetryExhaustFlapClosed();
                // The ignition is restored before the result is checked, so a failed flap command
                // still returns the ignition to its earlier state.
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOffViaCas();
                }
                // A false return becomes an exception whose localized message ends up in the Error
                // result.
                if (!result)
                {
                    throw new Exception(AppResources.Diagnostics_UnableToSetExhaustStatusClose);
                }
                _lastResult = new CommandResult
                {
                    Message = AppResources.Diagnostics_ExhaustClosed_Success,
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
    /// Returns the latest stored result, or null before any run completes.
    /// </summary>
    public CommandResult GetResult()
    {
        return _lastResult;
    }
}
