/*
 * Opens the wastegate as a one-shot command. ExecuteAsync connects to the car, awaits the DCAN
 * connected-car call, and calls RetryIgnitionOnViaCas if GetIgnitionState reports ignition off. It
 * then calls RetryWastegateOpen and stores a CommandResult. GetResult only reads that stored
 * value, so callers must await ExecuteAsync before reading it.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Commands.Diagnostics.Wastegate
{
    public class OpenWasteGateCommand : Interfaces.IOpenWastegateCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;

        /// <summary>
        /// Null until the first ExecuteAsync run finishes, and each run replaces it. It is volatile
        /// so that GetResult on the caller's thread sees the value written by the Task.Run worker.
        /// </summary>
        private volatile CommandResult _lastResult = null;

        public OpenWasteGateCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
        {
            _devModeAccessor = devModeAccessor;
            _appContext = appContext;
            _carConnectionService = carConnectionService;
            _dCANService = dCANService;
        }

        public Task ExecuteAsync()
        {
            // The helper calls inside are synchronous, so the whole sequence runs on the thread
            // pool rather than on the caller's thread.
            return Task.Run(async () =>
            {
                try
                {
                    // The connection is disposed when this block exits, both after success and
                    // when a step throws.
                    using (var connectResult = await _carConnectionService.Connect("OpenWasteGateCommand", false))
                    {
                        await _dCANService.GetConnectedCar();

                        var isIgnitionOn = RenvaTorHelper.GetIgnitionState(false);
                        if (!isIgnitionOn)
                        {
                            RenvaTorHelper.RetryIgnitionOnViaCas();
                        }

                        var openResult = RenvaTorHelper.RetryWastegateOpen();

                        if (!openResult)
                        {
                            // A false return becomes an exception so it reaches the same catch as
                            // connection errors and ends as an Error result carrying this
                            // localized message.
                            throw new System.Exception(AppResources.Diagnostics_UnableToSetWastegateStatusOpen);
                        }

                        _lastResult = new CommandResult { Message = AppResources.Diagnostics_WastegateOpened_Success, Result = CommandResultType.Completed };
                    }
                }
                catch (System.Exception ex)
                {
                    // The exception is logged and stored, not rethrown, so the returned Task
                    // completes normally even on failure.
                    Logger.Error(ex, "Error!");
                    _lastResult = new CommandResult { Message = ex.Message, Result = CommandResultType.Error };
                }
            });
        }

        /// <summary>
        /// Returns null if no ExecuteAsync run has completed yet.
        /// </summary>
        public CommandResult GetResult()
        {
            return _lastResult;
        }
    }
}
