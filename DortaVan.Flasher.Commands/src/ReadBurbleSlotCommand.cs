/*
 * Fetches one ECU value, located by the address and data length of the locator given to
 * SetTargetLocator, and stores the outcome for later polling. ExecuteAsync runs on a thread-pool
 * task and holds a car connection throughout. It takes the ECU architecture from the connected
 * car, ensures ignition is on, and then calls RenvaTorHelper's retrying read. SetTargetLocator has
 * to come first, and GetResult is only current once the task ends.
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
    public class ReadBurbleSlotCommand : IReadBurbleSlotCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Volatile because a pool thread writes it while GetResult reads it from another thread.
        /// It is null until a run completes.
        /// </summary>
        private volatile CommandResult _lastResult;
        private LoggerDefinitionLocatorRecord _targetLocator;

        [AutofacRegisterConstructor]
        public ReadBurbleSlotCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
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
                    // Disposing this handle at the end of the block frees the connection even when
                    // a later step throws.
                    using (await _carConnectionService.Connect(nameof(ReadBurbleSlotCommand)))
                    {
                        var car = await _dCANService.GetConnectedCar();

                        // This only turns ignition on. Nothing here turns it back off once the
                        // read is done.
                        if (!RenvaTorHelper.GetIgnitionState()) RenvaTorHelper.RetryIgnitionOnViaCas();

                        // A locator that was never set makes this line throw, and the error ends
                        // up as the result message.
                        var (success, data) = RenvaTorHelper.RetryReadBurbleSlot(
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
        /// Returns null if nothing has finished yet. During a rerun it still shows the previous
        /// outcome.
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
