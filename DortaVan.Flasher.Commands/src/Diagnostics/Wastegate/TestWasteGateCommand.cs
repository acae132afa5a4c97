/*
 * Runs a wastegate test as a one-shot command and stores a message plus a Completed or Error
 * status. ExecuteAsync connects, awaits the DCAN connected-car call, and calls
 * RetryIgnitionOnViaCas if ignition reports off. It then runs RetryWastegateTest and calls
 * RetryIgnitionOffViaCas if ignition was off beforehand. GetResult reads the stored outcome after
 * the returned Task completes.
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
    public class TestWasteGateCommand : Interfaces.ITestWastegateCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;

        /// <summary>
        /// Null before the first completed run; volatile so the caller's thread sees the worker's
        /// write.
        /// </summary>
        private volatile CommandResult _lastResult = null;

        public TestWasteGateCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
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
                    using (var connectResult = await _carConnectionService.Connect("TestWasteGateCommand", false))
                    {
                        await _dCANService.GetConnectedCar();

                        var isIgnitionOn = RenvaTorHelper.GetIgnitionState(false);
                        if (!isIgnitionOn)
                        {
                            RenvaTorHelper.RetryIgnitionOnViaCas();
                        }

                        // The helper returns both a success flag and a text message, and the
                        // message becomes the user-facing result.
                        var (success, result) = RenvaTorHelper.RetryWastegateTest();

                        // Uses the ignition state read before the test, so ignition is switched
                        // back off only when this command was the one that asked for it on.
                        if (!isIgnitionOn)
                        {
                            RenvaTorHelper.RetryIgnitionOffViaCas();
                        }

                        // A blank message counts as failure even when success is true. For
                        // example, (true, "  ") is stored as Error with
                        // Diagnostics_UnableToTestWastegate.
                        if (string.IsNullOrWhiteSpace(result))
                        {
                            result = AppResources.Diagnostics_UnableToTestWastegate;
                            success = false;
                        }

                        var resultType = success ? CommandResultType.Completed : CommandResultType.Error;
                        _lastResult = new CommandResult { Message = result, Result = resultType };
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception, including one from the connection or an ignition retry, is
                    // logged and stored as an Error result and is not rethrown.
                    Logger.Error(ex, "Error!");
                    _lastResult = new CommandResult { Message = ex.Message, Result = CommandResultType.Error };
                }
            });
        }

        public CommandResult GetResult()
        {
            return _lastResult;
        }
    }
}
