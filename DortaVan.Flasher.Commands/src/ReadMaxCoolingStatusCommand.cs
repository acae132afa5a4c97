/*
 * Reads a single ECU parameter at the address and length of the locator passed to
 * SetTargetLocator, and stores the outcome for GetResult. ExecuteAsync holds a car connection on a
 * pool thread and gets the connected car for its ECU architecture. It then ensures ignition is on
 * and runs RenvaTorHelper's read with retries. Both success and failure end as a CommandResult,
 * and exceptions never escape the task.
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
    public class ReadMaxCoolingStatusCommand : IReadMaxCoolingStatusCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// GetResult reads this from another thread than the one that writes it, so it is volatile
        /// and the newest reference is seen. It is null before any run completes.
        /// </summary>
        private volatile CommandResult _lastResult;
        private LoggerDefinitionLocatorRecord _targetLocator;

        [AutofacRegisterConstructor]
        public ReadMaxCoolingStatusCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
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
                    // The using block releases the connection on every exit, including an
                    // exception from the read.
                    using (await _carConnectionService.Connect(nameof(ReadMaxCoolingStatusCommand)))
                    {
                        var car = await _dCANService.GetConnectedCar();

                        // Ignition is switched on only if it is off, and it is left on.
                        if (!RenvaTorHelper.GetIgnitionState()) RenvaTorHelper.RetryIgnitionOnViaCas();

                        // This throws when SetTargetLocator was never called, and the catch turns
                        // that into an Error result.
                        var (success, data) = RenvaTorHelper.RetryReadMaxCoolingStatus(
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
        /// Null until the first run finishes; during a rerun it still returns the previous outcome.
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
