/*
 * Writes a valet mode value to the connected car in a background task, using a value and three
 * locator records supplied beforehand. SetTargetValue and SetTargetLocator must be called before
 * ExecuteAsync. The run reads the stored fields, switches the ignition on if it was off, and
 * passes the value, each locator's address and length, and the car's ECU architecture to a
 * retrying helper. The helper's state and info text become the CommandResult that GetResult
 * returns.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Commands
{
    public class SetValetModeStatusCommand : ISetValetModeStatusCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;

        private volatile CommandResult _lastResult;

        /// <summary>
        /// Volatile so that a value set on one thread is seen by the background task. It stays 0 if
        /// SetTargetValue was never called.
        /// </summary>
        private volatile byte _targetValue;

        /// <summary>
        /// Locator for the value being written. It and the two locators below are not volatile, so
        /// set them before ExecuteAsync starts the task that reads them.
        /// </summary>
        private LoggerDefinitionLocatorRecord _targetLocator;

        private LoggerDefinitionLocatorRecord _locator_Active_Config_DID;

        private LoggerDefinitionLocatorRecord _locator_Confirm_Positive;

        public SetValetModeStatusCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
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
                    using (ICarConnection conn = await _carConnectionService.Connect("SetValetModeStatusCommand", false))
                    {
                        var car = await _dCANService.GetConnectedCar();
                        var ignitionState = RenvaTorHelper.GetIgnitionState();
                        // The ignition is switched on only when it reads false here. This run does
                        // not switch it back off after the write.
                        if (ignitionState == false)
                        {
                            RenvaTorHelper.RetryIgnitionOnViaCas();
                        }

                        (bool State, string Info) = RenvaTorHelper.RetrySetValetModeStatus(_targetValue,
                                            _targetLocator.EcuParamAddress!.Value,
                                            _targetLocator.DataLength,
                                            _locator_Active_Config_DID.EcuParamAddress!.Value,
                                            _locator_Active_Config_DID.DataLength,
                                            _locator_Confirm_Positive.EcuParamAddress!.Value,
                                            _locator_Confirm_Positive.DataLength,
                                            car.EcuArchitecture);

                        // A false State becomes an Error result carrying the helper's Info text. A
                        // null locator, or a null EcuParamAddress, already throws while the call
                        // arguments are read, and the catch below reports that exception's
                        // message.
                        _lastResult = new CommandResult { Message = Info, Result = State ? CommandResultType.Completed : CommandResultType.Error };
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error!");

                    _lastResult = new CommandResult
                    {
                        Message = ex.Message,
                        Result = CommandResultType.Error,
                    };
                }
            });
        }

        public CommandResult GetResult()
        {
            return _lastResult;
        }

        /// <summary>
        /// Stores the byte the next run writes. The last call before ExecuteAsync wins.
        /// </summary>
        public void SetTargetValue(byte targetValue)
        {
            _targetValue = targetValue;
        }

        /// <summary>
        /// Stores all three locators together. Each one needs EcuParamAddress set, because the run
        /// reads its Value.
        /// </summary>
        public void SetTargetLocator(LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID, LoggerDefinitionLocatorRecord locator_Confirm_Positive)
        {
            _targetLocator = targetLocator;
            _locator_Active_Config_DID = locator_Active_Config_DID;
            _locator_Confirm_Positive = locator_Confirm_Positive;
        }
    }
}
