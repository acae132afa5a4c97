/*
 * Reads one ECU parameter at the address and length held by the locator given to SetTargetLocator,
 * and saves the outcome for GetResult. ExecuteAsync works on a thread-pool task and keeps a car
 * connection open for the whole read. It reads the ECU architecture from the connected car,
 * switches ignition on if it is off, and calls RenvaTorHelper's retrying read. Exceptions are
 * turned into an Error result rather than faulting the task.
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
    public class ReadValetModeStatusCommand : IReadValetModeStatusCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Written on the pool thread and read by GetResult from another thread; volatile so the
        /// reader gets the current reference. It is null until a run completes.
        /// </summary>
        private volatile CommandResult _lastResult;
        private LoggerDefinitionLocatorRecord _targetLocator;

        [AutofacRegisterConstructor]
        public ReadValetModeStatusCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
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
                    // The handle is disposed on leaving the block, so the connection is released
                    // on success and on failure.
                    using (await _carConnectionService.Connect(nameof(ReadValetModeStatusCommand)))
                    {
                        var car = await _dCANService.GetConnectedCar();

                        // Ignition is turned on when it is found off, and it stays on after the
                        // read.
                        if (!RenvaTorHelper.GetIgnitionState()) RenvaTorHelper.RetryIgnitionOnViaCas();

                        // This throws if SetTargetLocator was skipped, and the catch stores that
                        // as an Error result.
                        var (success, data) = RenvaTorHelper.RetryReadValetModeStatus(
                            _targetLocator.EcuParamAddress.Value, _targetLocator.DataLength,
                            car.EcuArchitecture);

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
        /// Returns null before the first completed run, and the previous outcome while a new run is
        /// still under way.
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
