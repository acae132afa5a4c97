using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.FileLogger;
using DortaVan.Flasher.Services.CarLogger.Alerts;
using DortaVan.Flasher.Services.CarLogger.Gauges;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.DevMode;
using NLog;

namespace DortaVan.Flasher.Services.CarLogger
{
    /// <summary>
    /// Runs one logger scope (DortaVan.Ecu.Logger) over the connected car's ENET connection with three handlers: the
    /// gauges, the alerts and the log file. A lost connection or a VIN mismatch ends the session.
    /// </summary>
    public class LoggerService : ILoggerService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDCANService _dCANService;
        private readonly ILoggerScopeBuilder _loggerScopeBuilder;
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IGaugeLogDefinitionConfigurationService _gaugeLogDefinitionConfigurationService;
        private readonly IGaugeLogMeasurementTransformer _gaugeLogMeasurementTransformer;
        private readonly ILoggerAlertMeasurementHandlerFactory _loggerAlertMeasurementHandlerFactory;
        private readonly ILoggerFileService _loggerFileService;
        private readonly ILoggerFileNameFactory _loggerFileNameFactory;
        private readonly IFlashHistoryService _flashHistoryService;
        private readonly IAutoLogDetector _autoLogDetector;
        private readonly IConfigurableMeasurementNameProvider _measurementNameProvider;
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        private ILoggerScope _scope;
        private GaugeLoggerMeasurementHandler _gaugeHandler;
        private ILoggerFileMeasurementHandler _fileHandler;

        public event EventHandler<bool> LoggingToFileChanged;
        public event EventHandler ConnectionLost;
        public event EventHandler VinMismatchDetected;
        public event EventHandler<IReadOnlyList<GaugeLogDefinition>> GaugeDefinitionsUpdated;
        public event EventHandler<IEnumerable<GaugeLogMeasurement>> GaugeMeasured;

        public bool IsLoggerStarted => _scope?.Started == true;

        public bool IsLoggingToFile => _fileHandler?.IsLogging == true;

        public bool IsAutoLogToFileEnabled => _fileHandler?.IsAutoLogEnabled == true;

        public IReadOnlyList<GaugeLogDefinition> GaugeDefinitions => _gaugeHandler?.Definitions ?? Array.Empty<GaugeLogDefinition>();

        public LoggerService(
            IDCANService dCANService,
            ILoggerScopeBuilder loggerScopeBuilder,
            ILoggerPreferenceService loggerPreferenceService,
            IDevModeAccessor devModeAccessor,
            IGaugeLogDefinitionConfigurationService gaugeLogDefinitionConfigurationService,
            IGaugeLogMeasurementTransformer gaugeLogMeasurementTransformer,
            ILoggerAlertMeasurementHandlerFactory loggerAlertMeasurementHandlerFactory,
            ILoggerFileService loggerFileService,
            ILoggerFileNameFactory loggerFileNameFactory,
            IFlashHistoryService flashHistoryService,
            IAutoLogDetector autoLogDetector,
            IConfigurableMeasurementNameProvider measurementNameProvider)
        {
            _dCANService = dCANService;
            _loggerScopeBuilder = loggerScopeBuilder;
            _loggerPreferenceService = loggerPreferenceService;
            _devModeAccessor = devModeAccessor;
            _gaugeLogDefinitionConfigurationService = gaugeLogDefinitionConfigurationService;
            _gaugeLogMeasurementTransformer = gaugeLogMeasurementTransformer;
            _loggerAlertMeasurementHandlerFactory = loggerAlertMeasurementHandlerFactory;
            _loggerFileService = loggerFileService;
            _loggerFileNameFactory = loggerFileNameFactory;
            _flashHistoryService = flashHistoryService;
            _autoLogDetector = autoLogDetector;
            _measurementNameProvider = measurementNameProvider;
        }

        public async Task StartAsync()
        {
            await _semaphore.WaitAsync();
            try
            {
                if (_scope != null)
                {
                    return;
                }

                var car = await _dCANService.GetConnectedCar();
                var preferences = await _loggerPreferenceService.GetCarConfiguration();
                await _measurementNameProvider.InitAsync();

                var builder = _loggerScopeBuilder.Create().WithCarInfo(car.GetLoggerCarInfo());
                if (preferences.ShouldLogMasterModule())
                {
                    builder.WithMasterEcuLogging(car.EcuMaster.GetLoggerCarModuleInfo());
                }

                // In dev mode the master can be logged a second time as the slave.
                if (preferences.ShouldLogSlaveModule(car) || preferences.ShouldDevLogSlaveModule(_devModeAccessor))
                {
                    builder.WithSlaveEcuLogging((car.EcuSlave ?? car.EcuMaster).GetLoggerCarModuleInfo());
                }

                var alertHandler = await _loggerAlertMeasurementHandlerFactory.CreateAsync(car);
                var gaugeHandler = new GaugeLoggerMeasurementHandler(_devModeAccessor, _gaugeLogDefinitionConfigurationService, _gaugeLogMeasurementTransformer);
                gaugeHandler.DefinitionsUpdated += OnGaugeDefinitionsUpdated;
                gaugeHandler.Measured += OnGaugeMeasured;
                var fileHandler = new LoggerFileMeasurementHandler(car, _loggerFileService, _loggerFileNameFactory, _flashHistoryService, _autoLogDetector, _measurementNameProvider);
                fileHandler.IsLoggingChanged += OnLoggingToFileChanged;

                ILoggerScope scope;
                try
                {
                    scope = await builder
                        .WithMeasurementsHandler(gaugeHandler)
                        .WithMeasurementsHandler(alertHandler)
                        .WithMeasurementsHandler(fileHandler)
                        .BuildAsync();
                }
                catch
                {
                    gaugeHandler.Dispose();
                    alertHandler.Dispose();
                    throw;
                }

                scope.ConnectionLost += OnConnectionLost;
                scope.VinMismatchDetected += OnVinMismatchDetected;
                _gaugeHandler = gaugeHandler;
                _fileHandler = fileHandler;
                _scope = scope;
                scope.Start();
                Logger.Info("Logger started for {VIN}", car.VIN);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task StopAsync()
        {
            await _semaphore.WaitAsync();
            try
            {
                await StopInternalAsync();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public Task StartLoggingToFileAsync()
        {
            return _fileHandler?.StartAsync() ?? Task.CompletedTask;
        }

        public Task StopLoggingToFileAsync()
        {
            return _fileHandler?.StopAsync() ?? Task.CompletedTask;
        }

        public void ToggleAutoLogToFile()
        {
            if (_fileHandler != null)
            {
                _fileHandler.IsAutoLogEnabled = !_fileHandler.IsAutoLogEnabled;
            }
        }

        /// <summary>
        /// Closes the log file first, so its last rows are written, then ends the scope, which also
        /// closes the connection and disposes the gauge and alert handlers.
        /// </summary>
        private async Task StopInternalAsync()
        {
            var scope = _scope;
            if (scope == null)
            {
                return;
            }

            scope.ConnectionLost -= OnConnectionLost;
            scope.VinMismatchDetected -= OnVinMismatchDetected;
            await _fileHandler.StopAsync();
            _fileHandler.IsLoggingChanged -= OnLoggingToFileChanged;
            _gaugeHandler.DefinitionsUpdated -= OnGaugeDefinitionsUpdated;
            _gaugeHandler.Measured -= OnGaugeMeasured;
            _scope = null;
            _fileHandler = null;
            _gaugeHandler = null;

            if (scope.Started)
            {
                scope.Stop();
            }

            await scope.DisposeAsync();
            Logger.Info("Logger stopped");
        }

        private void OnConnectionLost(object sender, EventArgs e)
        {
            _ = EndSessionAsync(sender, () => ConnectionLost?.Invoke(this, EventArgs.Empty));
        }

        private void OnVinMismatchDetected(object sender, EventArgs e)
        {
            _ = EndSessionAsync(sender, () => VinMismatchDetected?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// The logger loop keeps raising these on every failing pass; only the first one for the running
        /// scope ends the session, and listeners hear of it after the stop, so they read the stopped state.
        /// </summary>
        private async Task EndSessionAsync(object scope, Action notify)
        {
            await _semaphore.WaitAsync();
            try
            {
                if (_scope == null || _scope != scope)
                {
                    return;
                }

                await StopInternalAsync();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not stop the logger");
            }
            finally
            {
                _semaphore.Release();
            }

            notify();
        }

        private void OnLoggingToFileChanged(object sender, bool e)
        {
            LoggingToFileChanged?.Invoke(this, e);
        }

        private void OnGaugeDefinitionsUpdated(object sender, IReadOnlyList<GaugeLogDefinition> e)
        {
            GaugeDefinitionsUpdated?.Invoke(this, e);
        }

        private void OnGaugeMeasured(object sender, IEnumerable<GaugeLogMeasurement> e)
        {
            GaugeMeasured?.Invoke(this, e);
        }
    }
}
