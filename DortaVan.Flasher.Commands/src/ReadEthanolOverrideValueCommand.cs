/*
 * Reads one ECU parameter from the address and data length of the locator set through
 * SetTargetLocator, and keeps the result for polling. ExecuteAsync offloads the work to a pool
 * thread, keeps a car connection for the whole read, and takes the ECU architecture from the
 * connected car. It switches ignition on if needed and then reads via RenvaTorHelper with retries.
 * The outcome, or the text of any exception, goes into _lastResult.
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
    public class ReadEthanolOverrideValueCommand : IReadEthanolOverrideValueCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Written by the worker thread and read by GetResult elsewhere; volatile keeps that read
        /// current. It is null before the first completed run.
        /// </summary>
        private volatile CommandResult _lastResult;
        private LoggerDefinitionLocatorRecord _targetLocator;

        [AutofacRegisterConstructor]
        public ReadEthanolOverrideValueCommand(IDevModeAccessor devModeAccessor, IAppContext appContext,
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
                    // Disposal at the end of this block releases the connection whether the read
                    // succeeds or throws.
                    using (await _carConnectionService.Connect(nameof(ReadEthanolOverrideValueCommand)))
                    {
                        var car = await _dCANService.GetConnectedCar();

                        // Ignition is only switched on, never back off, in this command.
                        if (!RenvaTorHelper.GetIgnitionState()) RenvaTorHelper.RetryIgnitionOnViaCas();

                        // This throws if SetTargetLocator was not called, and that becomes an
                        // Error result below.
                        var (success, data) = RenvaTorHelper.RetryReadEthanolOverrideValue(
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
                    // Logged with its stack, while only the exception message reaches the result.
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
        /// Null before any run has completed; the prior outcome while a rerun is in progress.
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
