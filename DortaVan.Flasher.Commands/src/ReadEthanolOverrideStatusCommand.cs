/*
 * Reads a single ECU parameter at the address and length held by the locator from
 * SetTargetLocator, and saves a CommandResult that GetResult hands back. ExecuteAsync does the
 * work on a pool thread while holding a car connection. It gets the car's ECU architecture,
 * switches ignition on when it is off, and then reads with retries through RenvaTorHelper. Any
 * exception becomes an Error result instead of faulting the task.
 */
using System;
using System.Threading.Tasks;
using BrameVex.Platform.Attributes;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Commands
{
    public class ReadEthanolOverrideStatusCommand : IReadEthanolOverrideStatusCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Shared between the worker thread that writes it and callers of GetResult; volatile so
        /// those callers see the latest reference. It is null before the first run finishes.
        /// </summary>
        private volatile CommandResult _lastResult;
        private LoggerDefinitionLocatorRecord _targetLocator;

        [AutofacRegisterConstructor]
        public ReadEthanolOverrideStatusCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
            ICarConnectionService carConnectionService, IDCANService dCANService)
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
                    // The handle from Connect is released when the block exits, on success and on
                    // a throw alike.
                    using (await _carConnectionService.Connect(nameof(ReadEthanolOverrideStatusCommand)))
                    {
                        var car = await _dCANService.GetConnectedCar();

                        // Ignition is turned on only if it reads off, and it stays on afterwards.
                        if (!RenvaTorHelper.GetIgnitionState()) RenvaTorHelper.RetryIgnitionOnViaCas();

                        // Without a prior SetTargetLocator this throws, and the catch records the
                        // message as an Error result.
                        var (success, data) = RenvaTorHelper.RetryReadEthanolOverrideStatus(
                            _targetLocator.EcuParamAddress.Value, _targetLocator.DataLength,
                            car.EcuArchitecture);

                        // On a failed read the helper's data string still becomes the message,
                        // paired with Error.
                        _lastResult = new CommandResult()
                        {
                            Message = data,
                            Result = success ? CommandResultType.Completed : CommandResultType.Error,
                        };
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error!");

                    _lastResult = new CommandResult()
                    {
                        Message = e.Message,
                        Result = CommandResultType.Error,
                    };
                }
            });
        }

        /// <summary>
        /// Null until a run ends.
        /// </summary>
        public CommandResult GetResult()
        {
            return _lastResult;
        }

        public void SetTargetLocator(LoggerDefinitionLocatorRecord targetLocator)
        {
            _targetLocator = targetLocator;
        }

    }
}
