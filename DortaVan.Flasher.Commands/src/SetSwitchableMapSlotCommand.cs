/*
 * Sends one byte to the connected car through RenvaTorHelper.RetrySetSwitchableMapSlot and holds
 * the outcome until the next run. A caller sets the byte with SetTargetValue and three locator
 * records with SetTargetLocator, starts ExecuteAsync, and reads GetResult after its task finishes.
 * ExecuteAsync opens a car connection, gets the connected car and turns the ignition on if it
 * reads off. It then passes the value, each locator's address and length and the ECU architecture
 * to the helper.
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
    public class SetSwitchableMapSlotCommand : ISetSwitchableMapSlotCommand
    {
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Written by the background run and read by GetResult; volatile keeps the latest result
        /// visible across threads, and it is null until a run ends.
        /// </summary>
        private volatile CommandResult _lastResult;

        /// <summary>
        /// Stays 0 when SetTargetValue is never called, and 0 is then written.
        /// </summary>
        private volatile byte _targetValue;
        /// <summary>
        /// Null unless SetTargetLocator ran; reading its address then throws and the run reports
        /// Error.
        /// </summary>
        private LoggerDefinitionLocatorRecord _targetLocator;
        private LoggerDefinitionLocatorRecord _locator_Active_Config_DID;
        private LoggerDefinitionLocatorRecord _locator_Confirm_Positive;

        public SetSwitchableMapSlotCommand(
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
            // Awaiting this waits for the whole async body; exceptions are caught inside, so
            // outcomes are read from GetResult, not from the task.
            return Task.Run(async () =>
                {
                    try
                    {
                        // Disposed on leaving the try block, so the connection lasts through the
                        // write.
                        using var carConnectionHandle = await _carConnectionService.Connect("SetSwitchableMapSlotCommand", false); 
                        var connectedCar = await _dCANService.GetConnectedCar();

                        //make sure ignition is on
                        if (RenvaTorHelper.GetIgnitionState() == false)
                            RenvaTorHelper.RetryIgnitionOnViaCas();

                        // Example: with slot 2 set, the helper receives 2; success true gives
                        // Completed, otherwise Error, with its Message kept.
                        var result = RenvaTorHelper.RetrySetSwitchableMapSlot(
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
            // While a run is in progress this returns the previous result, or null.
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
