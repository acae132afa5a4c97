/*
 * Reads one ECU parameter from the address and data length of the locator set by SetTargetLocator,
 * and keeps the outcome for polling through GetResult. ExecuteAsync runs on a pool thread and
 * holds a car connection while it fetches the car's ECU architecture. It turns ignition on if it
 * is off, and then reads through RenvaTorHelper with retries. Any exception is logged and stored
 * as an Error result.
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
    public class ReadSwitchableMapSlotCommand : IReadSwitchableMapSlotCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Volatile because it is written by the worker thread and read by GetResult on another
        /// thread. It is null before the first completed run.
        /// </summary>
        private volatile CommandResult _lastResult;
        private LoggerDefinitionLocatorRecord _targetLocator;

        [AutofacRegisterConstructor]
        public ReadSwitchableMapSlotCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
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
                    // Disposing the handle at the end of the block frees the connection even if a
                    // step throws.
                    using (await _carConnectionService.Connect(nameof(ReadSwitchableMapSlotCommand)))
                    {
                        var car = await _dCANService.GetConnectedCar();

                        // Only turns ignition on when it is off, and nothing switches it back
                        // afterwards.
                        if (!RenvaTorHelper.GetIgnitionState()) RenvaTorHelper.RetryIgnitionOnViaCas();

                        // This throws if no locator was set, and the failure reaches the caller as
                        // an Error result.
                        var (success, data) = RenvaTorHelper.RetryReadSwitchableMapSlot(
                            _targetLocator.EcuParamAddress.Value, _targetLocator.DataLength,
                            car.EcuArchitecture);

                        // Completed or Error follows the helper's flag, and the returned data is
                        // the message in both cases.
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
        /// Null before any run finishes.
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
