/*
 * Reads one ECU parameter from the address and length in the locator passed to SetTargetLocator,
 * and keeps the outcome for GetResult to poll. ExecuteAsync holds a car connection for the whole
 * read. It gets the connected car for its ECU architecture, turns ignition on if it is off, and
 * then reads through RenvaTorHelper with retries. Call SetTargetLocator first, and read GetResult
 * once the returned task has ended.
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
    public class ReadAntilagStandingRpmSetpointCommand : IReadAntilagStandingRpmSetpointCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Written on the pool thread and read by GetResult on the caller's thread, so it is
        /// volatile and the reader sees the newest reference. It stays null until the first run
        /// finishes.
        /// </summary>
        private volatile CommandResult _lastResult;
        private LoggerDefinitionLocatorRecord _targetLocator;

        [AutofacRegisterConstructor]
        public ReadAntilagStandingRpmSetpointCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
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
                    // The connection handle is disposed when the block ends, so it is released on
                    // every way out, including a thrown read.
                    using (await _carConnectionService.Connect(nameof(ReadAntilagStandingRpmSetpointCommand)))
                    {
                        var car = await _dCANService.GetConnectedCar();

                        // Ignition is switched on only when it is found off, and it is left on
                        // after the read.
                        if (!RenvaTorHelper.GetIgnitionState()) RenvaTorHelper.RetryIgnitionOnViaCas();

                        // If no locator was set, this dereference throws, and the catch turns that
                        // into an Error result.
                        var (success, data) = RenvaTorHelper.RetryReadAntilagStandingRpmSetpoint(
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
        /// Returns null before any run has finished, and the previous result while a new run is
        /// still going.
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
