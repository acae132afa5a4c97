/*
 * Turns the car's ignition on in a background task and stores the outcome for later polling.
 * ExecuteAsync opens a connection, resolves the connected car and requests ignition on through the
 * retrying helper. A false return becomes an exception, which the catch turns into an Error
 * result, like any other failure. GetResult returns the last stored result, or null if no run has
 * finished yet.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Flasher.Commands.Diagnostics.Ignition.Interfaces;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Commands.Diagnostics.Ignition
{
    public class IgnitionOnCommand : IIgnitionOnCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;

        /// <summary>
        /// Volatile so that a caller polling GetResult from another thread sees the latest
        /// reference written by the task.
        /// </summary>
        private volatile CommandResult _lastResult;

        public IgnitionOnCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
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
                    // The connection is held open only for the request and disposed afterwards.
                    // The returned object itself is not used here.
                    using (await _carConnectionService.Connect("IgnitionOnCommand", false))
                    {
                        await _dCANService.GetConnectedCar();

                        // The current ignition state is not read first, so the request is sent
                        // even if the ignition is already on.
                        if (!RenvaTorHelper.RetryIgnitionOnViaCas())
                        {
                            throw new Exception(AppResources.Diagnostics_UnableToSetIgnitionOn);
                        }

                        // Reached only when the helper returned true.
                        _lastResult = new CommandResult
                        {
                            Message = AppResources.Diagnostics_IgnitionOn_Success,
                            Result = CommandResultType.Completed,
                        };
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error!");

                    _lastResult = new CommandResult
                    {
                        Message = ex.Message,
                        Result = CommandResultType.Error,
                    };
                }
            });
        }

        public CommandResult GetResult()
        {
            return _lastResult;
        }
    }
}
