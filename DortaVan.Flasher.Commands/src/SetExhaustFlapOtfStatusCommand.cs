/*
 * Sends one byte to the connected car through RenvaTorHelper.RetrySetExhaustFlapOtfStatus and
 * keeps the outcome for later reading. The caller stores the byte with SetTargetValue and three
 * locator records with SetTargetLocator, then awaits ExecuteAsync and calls GetResult. The run
 * opens a car connection and fetches the connected car. After turning the ignition on if it reads
 * off, it gives the helper the value, each locator's address and length and the ECU architecture.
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
    public class SetExhaustFlapOtfStatusCommand : ISetExhaustFlapOtfStatusCommand
    {
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null until a run completes; volatile so the background thread's write is seen by
        /// GetResult on the caller's thread.
        /// </summary>
        private volatile CommandResult _lastResult;

        /// <summary>
        /// Defaults to 0, which is sent if SetTargetValue was never called.
        /// </summary>
        private volatile byte _targetValue;
        /// <summary>
        /// If SetTargetLocator was skipped, this stays null and ExecuteAsync ends with an Error
        /// result holding the exception text.
        /// </summary>
        private LoggerDefinitionLocatorRecord _targetLocator;
        private LoggerDefinitionLocatorRecord _locator_Active_Config_DID;
        private LoggerDefinitionLocatorRecord _locator_Confirm_Positive;

        public SetExhaustFlapOtfStatusCommand(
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
            // The returned task finishes after the async body; exceptions inside are caught, so
            // the task itself does not fault and GetResult carries the failure.
            return Task.Run(async () =>
                {
                    try
                    {
                        // Disposed when the try block exits, keeping the connection open through
                        // the write.
                        using var carConnectionHandle = await _carConnectionService.Connect("SetExhaustFlapOtfStatusCommand", false); 
                        var connectedCar = await _dCANService.GetConnectedCar();

                        //make sure ignition is on
                        if (RenvaTorHelper.GetIgnitionState() == false)
                            RenvaTorHelper.RetryIgnitionOnViaCas();

                        // Example: target 1 is passed as 1; a success of true gives Completed and
                        // false gives Error, both keeping the helper's Message.
                        var result = RenvaTorHelper.RetrySetExhaustFlapOtfStatus(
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
            // Returns the prior run's result, or null, while a run is still going.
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
            _targetLocator = targetLocator;
            _locator_Active_Config_DID = locator_Active_Config_DID;
            _locator_Confirm_Positive = locator_Confirm_Positive;
        }
    }
}
