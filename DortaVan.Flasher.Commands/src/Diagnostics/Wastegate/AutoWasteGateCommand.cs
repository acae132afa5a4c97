/*
 * Puts the wastegate into its automatic state through RenvaTorHelper over a car connection,
 * switching the ignition on first if it was off. ExecuteAsync runs on a thread-pool task and
 * records a Completed or Error result in _lastResult for GetResult. A false return from
 * RetryWastegateAuto is turned into an exception, which the catch converts into the Error result,
 * so the task itself does not fault.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Flasher.Commands.Diagnostics.Wastegate.Interfaces;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Commands.Diagnostics.Wastegate;

public class AutoWasteGateCommand : IAutoWastegateCommand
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

    public AutoWasteGateCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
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
                // The connection is only held open for the lambda's scope and is disposed on every
                // path.
                using var _ = await _carConnectionService.Connect(nameof(AutoWasteGateCommand), false);
                var car = await _dCANService.GetConnectedCar();
                // Read before the wastegate call so the ignition can be switched on only when it
                // was off.
                var wasIgnitionOn = RenvaTorHelper.GetIgnitionState();
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOnViaCas();
                }
                // A false return means the automatic state was not set. The localized message
                // becomes the Error result's message.
                var result = RenvaTorHelper.RetryWastegateAuto();
                if (!result)
                {
                    throw new Exception(AppResources.Diagnostics_UnableToSetWastegateStatusAuto);
                }
                _lastResult = new CommandResult
                {
                    Message = AppResources.Diagnostics_WastegateAuto_Success,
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
    /// Returns the latest stored result, or null before the first run completes.
    /// </summary>
    public CommandResult GetResult()
    {
        return _lastResult;
    }
}
