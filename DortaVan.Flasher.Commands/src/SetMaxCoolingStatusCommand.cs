/*
 * Writes one byte to the connected car through RenvaTorHelper.RetrySetMaxCoolingStatus and stores
 * the outcome for polling. SetTargetValue and SetTargetLocator supply the byte and three locator
 * records, which ExecuteAsync reads when it calls the helper. Each run opens a car connection,
 * fetches the connected car and turns the ignition on if it reads off. It then passes the value,
 * each locator's address and length and the ECU architecture, and keeps the helper's message and
 * success as the result GetResult returns.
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
    public class SetMaxCoolingStatusCommand : ISetMaxCoolingStatusCommand
    {
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Volatile so GetResult sees what the thread-pool run stored; null before any run ends.
        /// </summary>
        private volatile CommandResult _lastResult;

        /// <summary>
        /// If never set, 0 is what gets written.
        /// </summary>
        private volatile byte _targetValue;
        private LoggerDefinitionLocatorRecord _targetLocator;
        private LoggerDefinitionLocatorRecord _locator_Active_Config_DID;
        private LoggerDefinitionLocatorRecord _locator_Confirm_Positive;

        public SetMaxCoolingStatusCommand(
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

        public Task ExecuteAsync()
        {
            // Task.Run unwraps the async lambda, so awaiting waits for the full write; caught
            // exceptions leave the task completed and surface only through GetResult.
            return Task.Run(async () =>
                {
                    try
                    {
                        // The handle spans the ignition check and the write and is released when
                        // the try block is left, before the catch runs.
                        using var carConnectionHandle = await _carConnectionService.Connect("SetMaxCoolingStatusCommand", false); 
                        var connectedCar = await _dCANService.GetConnectedCar();

                        //make sure ignition is on
                        if (RenvaTorHelper.GetIgnitionState() == false)
                            RenvaTorHelper.RetryIgnitionOnViaCas();

                        // Example: SetTargetValue(1) makes this pass 1; the helper's success then
                        // maps to Completed or Error below.
                        var result = RenvaTorHelper.RetrySetMaxCoolingStatus(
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
                        // Logs the exception with its stack, then stores its Message as the Error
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
            // Gives the previous result, or null, until the current run ends.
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
            // Replaced together and read at the helper call; a null record makes that run end as
            // Error.
            _targetLocator = targetLocator;
            _locator_Active_Config_DID = locator_Active_Config_DID;
            _locator_Confirm_Positive = locator_Confirm_Positive;
        }
    }
}
