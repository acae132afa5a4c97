/*
 * Writes one byte to the connected car through RenvaTorHelper.RetrySetAntilagStandingRpmSetpoint
 * and keeps the outcome for polling. Callers store the byte with SetTargetValue and the three
 * locator records with SetTargetLocator, then await ExecuteAsync and read GetResult. ExecuteAsync
 * opens a car connection and fetches the connected car. It turns the ignition on if it reads off,
 * then passes each locator's address and length plus the car's ECU architecture to the helper.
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
    public class SetAntilagStandingRpmSetpointCommand : ISetAntilagStandingRpmSetpointCommand
    {
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null until a run finishes; volatile so the value written on the thread-pool thread is
        /// seen by a caller reading GetResult.
        /// </summary>
        private volatile CommandResult _lastResult;

        /// <summary>
        /// Defaults to 0, which is what gets sent if SetTargetValue was never called.
        /// </summary>
        private volatile byte _targetValue;
        /// <summary>
        /// If SetTargetLocator was not called, this is null, and the run ends with an Error result
        /// carrying the exception text.
        /// </summary>
        private LoggerDefinitionLocatorRecord _targetLocator;
        private LoggerDefinitionLocatorRecord _locator_Active_Config_DID;
        private LoggerDefinitionLocatorRecord _locator_Confirm_Positive;

        public SetAntilagStandingRpmSetpointCommand(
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
            // The returned task ends when the async body is done; exceptions in the body are
            // caught below, so failures show up through GetResult rather than as a faulted task.
            return Task.Run(async () =>
                {
                    try
                    {
                        // Disposed when the try block exits, so the connection stays open through
                        // the write.
                        using var carConnectionHandle = await _carConnectionService.Connect("SetAntilagStandingRpmSetpointCommand", false); 
                        var connectedCar = await _dCANService.GetConnectedCar();

                        //make sure ignition is on
                        if (RenvaTorHelper.GetIgnitionState() == false)
                            RenvaTorHelper.RetryIgnitionOnViaCas();

                        // Example: after SetTargetValue(3) the helper receives 3; success true
                        // gives Completed, false gives Error, and its Message is kept either way.
                        var result = RenvaTorHelper.RetrySetAntilagStandingRpmSetpoint(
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
            // While a run is still going, this returns the previous run's result, or null if none
            // has finished.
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
