/*
 * Reads one ECU parameter, located by the address and length in the locator from SetTargetLocator,
 * and records the outcome as a CommandResult. ExecuteAsync runs on a thread-pool task and holds a
 * car connection until the read ends. It gets the car's ECU architecture, turns ignition on when
 * it is off, and calls RenvaTorHelper's retrying read. GetResult returns whatever the last
 * finished run stored.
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
    public class ReadExhaustFlapOtfStatusCommand : IReadExhaustFlapOtfStatusCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Volatile, since the pool thread writes it and GetResult reads it from another thread. It
        /// is null until the first run completes.
        /// </summary>
        private volatile CommandResult _lastResult;
        private LoggerDefinitionLocatorRecord _targetLocator;

        [AutofacRegisterConstructor]
        public ReadExhaustFlapOtfStatusCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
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
                    // The connection handle is disposed at block exit, so a throw inside still
                    // releases it.
                    using (await _carConnectionService.Connect(nameof(ReadExhaustFlapOtfStatusCommand)))
                    {
                        var car = await _dCANService.GetConnectedCar();

                        // Ignition is turned on only when found off, and it is not restored
                        // afterwards.
                        if (!RenvaTorHelper.GetIgnitionState()) RenvaTorHelper.RetryIgnitionOnViaCas();

                        // A missing locator causes a throw here, which the catch reports as an
                        // Error result.
                        var (success, data) = RenvaTorHelper.RetryReadExhaustFlapOtfStatus(
                            _targetLocator.EcuParamAddress.Value, _targetLocator.DataLength,
                            car.EcuArchitecture);

                        // The data string is used as the message on failure too, with the result
                        // set to Error.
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
        /// Returns null if no run has finished yet, and the last completed result during a rerun.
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
