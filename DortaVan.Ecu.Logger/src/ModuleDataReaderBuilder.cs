/*
 * Collects a connection, logger definitions and module details through chained With calls, and
 * BuildAsync then turns them into a module data reader. Each With method checks its input, stores
 * it in a field and returns the same instance for chaining. BuildAsync first asks the buffers
 * distribution factory to lay out the definitions for the chosen module. It then passes those
 * buffers, the injected services, the connection, the module id, the architecture and the VIN to
 * the reader. All three With calls must come before BuildAsync, because it reads the fields
 * without checking them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;

namespace DortaVan.Ecu.Logger
{
    public class ModuleDataReaderBuilder : IModuleDataReaderBuilder
    {
        private readonly ILoggerDefinitionBuffersDistributionFactory _loggerDefinitionBuffersDistributionFactory;
        private readonly ICommunicationModuleIdProvider _communicationModuleIdProvider;
        private readonly IMediator _mediator;
        private readonly IEcuRequestBuilder _ecuRequestBuilder;
        /// <summary>
        /// These are per-build fields filled by the With methods, and they stay null or default
        /// until those calls are made.
        /// </summary>
        private IReadOnlyList<DortaVan.Ecu.Logger.Configuration.Templates.Storage.LoggerDefinitionRecord> _definitions;
        private IReadOnlyList<DortaVan.Ecu.Logger.Configuration.Dynamic.DynamicLoggerDefinitionRecord> _dynamicDefinitions;
        private LoggerCarInfo _loggerCarInfo;
        private ModuleId _moduleId;
        private LoggerCarModuleInfo _moduleInfo;
        private IEcuConnection _connection;

        public ModuleDataReaderBuilder(ILoggerDefinitionBuffersDistributionFactory loggerDefinitionBuffersDistributionFactory, 
            ICommunicationModuleIdProvider communicationModuleIdProvider,
            IMediator mediator,
            IEcuRequestBuilder ecuRequestBuilder)
        {
            _loggerDefinitionBuffersDistributionFactory = loggerDefinitionBuffersDistributionFactory;
            _communicationModuleIdProvider = communicationModuleIdProvider;
            _mediator = mediator;
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        /// <summary>
        /// Returns a fresh builder that shares the injected services but none of this instance's
        /// per-build fields, so separate readers can be configured independently.
        /// </summary>
        public IModuleDataReaderBuilder Create()
        {
            return new ModuleDataReaderBuilder(_loggerDefinitionBuffersDistributionFactory,
                _communicationModuleIdProvider,
                _mediator,
                _ecuRequestBuilder);
        }

        public IModuleDataReaderBuilder WithConnection(IEcuConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            _connection = connection;
            return this;
        }

        public IModuleDataReaderBuilder WithDefinitions(
            IReadOnlyList<DortaVan.Ecu.Logger.Configuration.Templates.Storage.LoggerDefinitionRecord> definitions, 
            IReadOnlyList<DynamicLoggerDefinitionRecord> dynamicDefinitions)
        {
            // A null or empty list of static definitions is rejected, and the exception message is
            // only the field name. Dynamic definitions are stored as given, including null.
            if (definitions == null || !definitions.Any())
            {
                throw new InvalidOperationException(nameof(_definitions));
            }

            _definitions = definitions;
            _dynamicDefinitions = dynamicDefinitions;
            return this;
        }

        public IModuleDataReaderBuilder WithModule(ModuleId moduleId, LoggerCarInfo loggerCarInfo, LoggerCarModuleInfo moduleInfo)
        {
            // Only Motronic and Sequential pass, and any other id throws before a field is
            // changed.
            if (moduleId != ModuleId.Motronic && moduleId != ModuleId.Sequential)
            {
                throw new InvalidOperationException("Not supported module");
            }

            // A null loggerCarInfo fails here through the null-conditional, so it never reaches
            // the VIN check. moduleInfo is not checked.
            if (string.IsNullOrEmpty(loggerCarInfo?.EcuArchitecture))
            {
                throw new InvalidOperationException("Ecu architecture must be filled");
            }

            if (string.IsNullOrEmpty(loggerCarInfo?.VIN))
            {
                throw new InvalidOperationException("VIN must be filled");
            }

            _loggerCarInfo = loggerCarInfo;
            _moduleId = moduleId;
            _moduleInfo = moduleInfo;
            return this;
        }

        public async Task<IModuleDataReader> BuildAsync()
        {
            // Buffers are created on every call, so each BuildAsync on the same builder lays out
            // the definitions again.
            var buffers = await _loggerDefinitionBuffersDistributionFactory.CreateAsync(
                _definitions, 
                _dynamicDefinitions,
                _moduleInfo);

            return new ModuleDataReader(_communicationModuleIdProvider, 
                _mediator,
                _ecuRequestBuilder,
                _connection, 
                _moduleId, 
                _loggerCarInfo.EcuArchitecture, 
                _loggerCarInfo.VIN, 
                buffers);
        }
    }
}
