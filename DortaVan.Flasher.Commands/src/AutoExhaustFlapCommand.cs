/*
 * Switches the exhaust flap to its automatic setting in a background task and keeps the outcome
 * for later polling. ExecuteAsync opens a car connection, resolves the connected car, makes sure
 * the ignition is on for the request, asks for the automatic flap mode, and switches the ignition
 * back off if it had been off. Success and any exception both end up as a CommandResult in
 * _lastResult, which GetResult returns. Until the first run finishes, that result is null.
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

namespace DortaVan.Flasher.Commands
{
    public class AutoExhaustFlapCommand : IAutoExhaustFlapCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;

        /// <summary>
        /// Volatile so that a caller polling GetResult from another thread sees the reference the
        /// background task last wrote.
        /// </summary>
        private volatile CommandResult _lastResult;

        public AutoExhaustFlapCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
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
                    // The connection is disposed when the block ends, including when an exception
                    // leaves it.
                    using (await _carConnectionService.Connect("AutoExhaustFlapCommand", false))
                    {
                        await _dCANService.GetConnectedCar();
                        // Remembered so the ignition is turned back off only if this command
                        // turned it on. For example, if it was off before, the run turns it on,
                        // sets the flap, then turns it off again.
                        bool isIgnitionOnBeforeReq = RenvaTorHelper.GetIgnitionState();
                        if (!isIgnitionOnBeforeReq)
                        {
                            RenvaTorHelper.RetryIgnitionOnViaCas();
                        }

                        bool result = RenvaTorHelper.RetryExhaustFlapAuto();

                        if (!isIgnitionOnBeforeReq)
                        {
                            RenvaTorHelper.RetryIgnitionOffViaCas();
                        }

                        // Checked only after the ignition is restored, so a failed flap request
                        // still switches the ignition back before the error is raised and the
                        // catch below turns it into an Error result.
                        if (!result)
                        {
                            throw new Exception(AppResources.Diagnostics_UnableToSetExhaustStatusAuto);
                        }

                        _lastResult = new CommandResult
                        {
                            Message = AppResources.Diagnostics_ExhaustAuto_Success,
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
