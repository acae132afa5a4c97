/*
 * Collects car details, the modules to log and the measurement handlers through chained calls,
 * then opens an ECU connection and hands everything to a new LoggerScope. Create gives a fresh
 * builder with the same injected services but empty state. BuildAsync needs WithCarInfo and at
 * least one of the module methods to have been called first, while handlers are optional. The
 * handler list and module dictionary are passed into the context by reference, not copied.
 */
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Logger
{
    public class LoggerScopeBuilder : ILoggerScopeBuilder
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly ILoggerDefinitionsRepository _loggerDefinitionsRepository;
        private readonly IDynamicLoggerDefinitionRepository _dynamicLoggerDefinitionRepository;
        private readonly IModuleDataReaderBuilder _moduleDataReaderBuilder;
        private readonly ILoggerMeasurementsTransformer _loggerMeasurementsTransformer;
        private readonly IEcuConnectionFactory _ecuConnectionFactory;

        private readonly List<ILoggerMeasurementHandler> _measurementsHandlers;
        /// <summary>
        /// Keyed by module role, and each With...EcuLogging call overwrites its own key, so there
        /// is at most one master and one slave entry.
        /// </summary>
        private readonly Dictionary<ModuleId, LoggerCarModuleInfo> _modules;
        /// <summary>
        /// Stays null until WithCarInfo succeeds, which BuildAsync checks.
        /// </summary>
        private LoggerCarInfo _carInfo;

        public LoggerScopeBuilder(
            ILoggerDefinitionsRepository loggerDefinitionsRepository,
            IDynamicLoggerDefinitionRepository dynamicLoggerDefinitionRepository,
            IModuleDataReaderBuilder moduleDataReaderBuilder,
            ILoggerMeasurementsTransformer loggerMeasurementsTransformer,
            IEcuConnectionFactory ecuConnectionFactory)
        {
            _loggerDefinitionsRepository = loggerDefinitionsRepository;
            _dynamicLoggerDefinitionRepository = dynamicLoggerDefinitionRepository;
            _moduleDataReaderBuilder = moduleDataReaderBuilder;
            _loggerMeasurementsTransformer = loggerMeasurementsTransformer;
            _ecuConnectionFactory = ecuConnectionFactory;

            _measurementsHandlers = new List<ILoggerMeasurementHandler>();
            _modules = new Dictionary<ModuleId, LoggerCarModuleInfo>();
        }

        /// <summary>
        /// Returns a new builder that shares the injected services but has no modules, car info or
        /// handlers, while this instance keeps its own state.
        /// </summary>
        public ILoggerScopeBuilder Create()
        {
            return new LoggerScopeBuilder(
                _loggerDefinitionsRepository,
                _dynamicLoggerDefinitionRepository,
                _moduleDataReaderBuilder,
                _loggerMeasurementsTransformer,
                _ecuConnectionFactory);
        }

        public ILoggerScopeBuilder WithMasterEcuLogging(LoggerCarModuleInfo moduleInfo)
        {
            // A null module info or an empty A2L throws, and nothing is stored.
            if (string.IsNullOrEmpty(moduleInfo?.A2L))
            {
                throw new InvalidOperationException("Master module have a2l number");
            }

            _modules[ModuleId.Master] = moduleInfo;
            return this;
        }

        public ILoggerScopeBuilder WithSlaveEcuLogging(LoggerCarModuleInfo moduleInfo)
        {
            if (string.IsNullOrEmpty(moduleInfo?.A2L))
            {
                throw new InvalidOperationException("Slave module have a2l number");
            }

            // The slave module is always stored as Slave1, and a second call replaces the first.
            _modules[ModuleId.Slave1] = moduleInfo;
            return this;
        }

        public ILoggerScopeBuilder WithCarInfo(LoggerCarInfo carInfo)
        {
            // A null carInfo fails this first check, so the later null-conditional checks never
            // see null.
            if (string.IsNullOrEmpty(carInfo?.EcuArchitecture))
            {
                throw new InvalidOperationException("Ecu architecture must be provided");
            }

            if (string.IsNullOrEmpty(carInfo?.EngineCode))
            {
                throw new InvalidOperationException("Engine code must be provided");
            }

            if (string.IsNullOrEmpty(carInfo?.VIN))
            {
                throw new InvalidOperationException("VIN must be provided");
            }

            _carInfo = carInfo;
            return this;
        }

        public ILoggerScopeBuilder WithMeasurementsHandler(ILoggerMeasurementHandler provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }

            // Duplicate detection uses the handler's Equals, so adding the same instance twice
            // throws instead of registering it twice.
            if (_measurementsHandlers.Contains(provider))
            {
                throw new InvalidOperationException("Measurement handler already registered");
            }

            _measurementsHandlers.Add(provider);
            return this;
        }

        public async Task<ILoggerScope> BuildAsync()
        {
            if (_carInfo == null)
            {
                throw new InvalidOperationException("Car info must be provided");
            }

            // Calling BuildAsync with car info but no module throws here, before any connection is
            // opened.
            if (!_modules.Any())
            {
                throw new InvalidOperationException("At least one module must be selected");
            }

            // Logs the car info's log object and the whole module dictionary as JSON before
            // connecting.
            Logger.Info(
                "Initialize logger scope with [{CarInfo}] and Modules[{Modules}]",
                JsonConvert.SerializeObject(_carInfo.ToLogObject()),
                JsonConvert.SerializeObject(_modules));

            // If the factory throws, the exception propagates and no scope is created.
            var ecuConnection =
                await _ecuConnectionFactory.CreateAsync(_carInfo.ConnectionHost, _carInfo.ConnectionPort);

            // The context receives the builder's own list and dictionary, so With... calls made on
            // this builder after BuildAsync change what the built scope's context sees.
            var context = new LoggerScopeContext(ecuConnection, _carInfo, _measurementsHandlers, _modules);

            return new LoggerScope(_loggerDefinitionsRepository, _dynamicLoggerDefinitionRepository,
                _moduleDataReaderBuilder, _loggerMeasurementsTransformer, context);
        }
    }
}
