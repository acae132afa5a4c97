/*
 * Writes one byte to the connected car through RenvaTorHelper.RetrySetBurbleSlot and stores the
 * outcome for later reading. SetTargetValue and SetTargetLocator must run first, since
 * ExecuteAsync reads the byte and the three locator records only when it reaches the helper call.
 * ExecuteAsync connects, fetches the connected car and switches the ignition on when it reads off.
 * It then sends the value with each locator's address and length and the ECU architecture, and
 * sets the result GetResult returns.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;
using NLog;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Flasher.Commands
{
    public class SetBurbleSlotCommand : ISetBurbleSlotCommand
    {
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Volatile so GetResult on another thread sees the result set by the background run; null
        /// before any run completes.
        /// </summary>
        private volatile CommandResult _lastResult;

        /// <summary>
        /// Never set means 0 is sent.
        /// </summary>
        private volatile byte _targetValue;
        private LoggerDefinitionLocatorRecord _targetLocator;
        private LoggerDefinitionLocatorRecord _locator_Active_Config_DID;
        private LoggerDefinitionLocatorRecord _locator_Confirm_Positive;

        public SetBurbleSlotCommand(
            IDevModeAccessor devModeAccessor,
            IAppContext appContext,
            ICarConnectionService carConnectionService,
            IDCANService dCANService)
        {
            _devModeAccessor = devModeAccessor;
            _appContext = appContext;
            _carConnectionService = carConnectionService;
            _dCANService = dCANService;
        }

        /// <summary>
        /// Task.Run unwraps the async lambda, so awaiting this waits for the whole write; caught
        /// exceptions leave the task completed and report through GetResult.
        /// </summary>
        public Task ExecuteAsync()
        {
            return Task.Run(async () =>
                {
                    try
                    {
                        // The handle lives until the try block is left, covering the ignition
                        // check and the write, and is released before the catch runs.
                        using var carConnectionHandle = await _carConnectionService.Connect("SetBurbleSlotCommand", false); 
                        var connectedCar = await _dCANService.GetConnectedCar();

                        //make sure ignition is on
                        if (RenvaTorHelper.GetIgnitionState() == false)
                            RenvaTorHelper.RetryIgnitionOnViaCas();

                        // Example: with a target of 2, the helper gets 2 and the three address and
                        // length pairs; its success flag picks Completed or Error below.
                        var result = RenvaTorHelper.RetrySetBurbleSlot(
                            _targetValue,
                            _targetLocator.EcuParamAddress.Value,
                            _targetLocator.DataLength,
                            _locator_Active_Config_DID.EcuParamAddress.Value,
                            _locator_Active_Config_DID.DataLength,
                            _locator_Confirm_Positive.EcuParamAddress.Value,
                            _locator_Confirm_Positive.DataLength,
                            connectedCar.EcuArchitecture);

                        _lastResult = (new CommandResult() { 
                            Message = result.Message,
                            Result = result.success ? CommandResultType.Completed : CommandResultType.Error
                        });
                    }
                    catch (Exception ex)
                    {
                        // Logs the exception with its stack, then keeps its Message as the Error
                        // text.
                        Logger.Error(ex, "Error!");
                        _lastResult = new CommandResult()
                        {
                            Message = ex.Message,
                            Result = CommandResultType.Error
                        };
                    }
                }
            );
        }

        public CommandResult GetResult()
        {
            return _lastResult;
        }

        public void SetTargetValue(byte targetValue)
        {
            _targetValue = targetValue;
        }

        public void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator,
            LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive)
        {
            // The three records are replaced together and read when ExecuteAsync reaches the
            // helper call, not here; a null record makes that run end as Error.
            _targetLocator = targetLocator;
            _locator_Active_Config_DID = locator_Active_Config_DID;
            _locator_Confirm_Positive = locator_Confirm_Positive;
        }
    }
}
