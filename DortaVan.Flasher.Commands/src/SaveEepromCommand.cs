/*
 * Runs a timed ignition on, off, on cycle through RenvaTorHelper's CAS calls while holding a car
 * connection, and reports the EEPROM as saved once the cycle completes. A running engine stops the
 * command before any ignition change. The ignition state found at the start is restored at the
 * end. The outcome, either success or the message of any exception, lands in _lastResult for
 * GetResult to poll.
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
    public class SaveEepromCommand : ISaveEepromCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Volatile because the pool thread writes it while GetResult reads it elsewhere. It is
        /// null until the first run ends.
        /// </summary>
        private volatile CommandResult _lastResult;

        [AutofacRegisterConstructor]
        public SaveEepromCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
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
                    using (await _carConnectionService.Connect(nameof(SaveEepromCommand)))
                    {
                        await _dCANService.GetConnectedCar();

                        // Throwing here skips every ignition change, and the catch turns the
                        // localized message into an Error result.
                        if (RenvaTorHelper.RetryIsEngineRunning())
                        {
                            throw new Exception(AppResources.CustomCodeDiagnostics_CannotSaveEepromWhenEngineRunning);
                        }

                        // Remembered so the last step can put ignition back the way it was found.
                        var ignitionIsOn = RenvaTorHelper.GetIgnitionState();

                        if (!ignitionIsOn)
                            RenvaTorHelper.RetryIgnitionOnViaCas();

                        // The waits add up to 20 seconds on each successful run: 5 s after on, 10
                        // s after off, and 5 s after on again.
                        await Task.Delay(5000);
                        RenvaTorHelper.RetryIgnitionOffViaCas();
                        await Task.Delay(10000);

                        // enable ignition
                        RenvaTorHelper.RetryIgnitionOnViaCas();
                        await Task.Delay(5000);

                        // Example: if ignition was found off, the sequence is on, off, on, off,
                        // and it ends off. If it was found on, the sequence is off, on, and it
                        // ends on.
                        if (!ignitionIsOn)
                            RenvaTorHelper.RetryIgnitionOffViaCas();

                        // Reached only when every step above returned without throwing.
                        _lastResult = new CommandResult()
                        {
                            Message = AppResources.CustomCodeDiagnostics_Eeprom_Saved,
                            Result = CommandResultType.Completed,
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

        public CommandResult GetResult()
        {
            return _lastResult;
        }

    }
}
