/*
 * Writes a single byte to the connected car through RenvaTorHelper.RetrySetEthanolOverrideValue
 * and holds the outcome for polling. The byte comes from SetTargetValue and the three locator
 * records from SetTargetLocator, both needed before ExecuteAsync runs. ExecuteAsync connects, gets
 * the connected car and turns the ignition on when it reads off. It then passes the value, each
 * locator's address and length and the ECU architecture to the helper, and the outcome becomes
 * what GetResult returns.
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
    public class SetEthanolOverrideValueCommand : ISetEthanolOverrideValueCommand
    {
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Volatile so the result stored by the thread-pool run is visible to GetResult callers;
        /// null before the first run ends.
        /// </summary>
        private volatile CommandResult _lastResult;

        /// <summary>
        /// Unset means the default 0 is what gets written.
        /// </summary>
        private volatile byte _targetValue;
        private LoggerDefinitionLocatorRecord _targetLocator;
        private LoggerDefinitionLocatorRecord _locator_Active_Config_DID;
        private LoggerDefinitionLocatorRecord _locator_Confirm_Positive;

        public SetEthanolOverrideValueCommand(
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
            // The async lambda is unwrapped by Task.Run, so the task ends after the write; any
            // exception is caught in the body and reported through GetResult.
            return Task.Run(async () =>
                {
                    try
                    {
                        // Kept open until the try block exits, so the ignition check and the write
                        // share one connection.
                        using var carConnectionHandle = await _carConnectionService.Connect("SetEthanolOverrideValueCommand", false); 
                        var connectedCar = await _dCANService.GetConnectedCar();

                        //make sure ignition is on
                        if (RenvaTorHelper.GetIgnitionState() == false)
                            RenvaTorHelper.RetryIgnitionOnViaCas();

                        // Example: after SetTargetValue(85) the helper receives 85; its success
                        // flag selects Completed or Error and its Message is stored.
                        var result = RenvaTorHelper.RetrySetEthanolOverrideValue(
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
                        // Records the exception with its stack before its Message becomes the
                        // Error result text.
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
            // During a run this returns the previous result, or null if no run has finished.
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
            // Read when ExecuteAsync reaches the helper call; a null record there throws and the
            // run reports Error.
            _targetLocator = targetLocator;
            _locator_Active_Config_DID = locator_Active_Config_DID;
            _locator_Confirm_Positive = locator_Confirm_Positive;
        }
    }
}
