/*
 * Wires the car logger into an Autofac container. Load first runs AddCore, which registers the ECU
 * client, connection, MediatR and logger configuration services. It then adds the app-side
 * services for log files, preferences, gauges, alerts and template file providers. Most
 * registrations are SingleInstance, so dependent services share one object per container, and
 * state such as the measurement name flag is app-wide. The open generic retry behavior and the two
 * lambda registrations are not single instance and are built on each resolve.
 */
using Autofac;
using MediatR;
using MediatR.Extensions.Autofac.DependencyInjection;
using DortaVan.Ecu.Client.Commands.Decorators;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Netty;
using DortaVan.Ecu.Client.Connection.Standard;
using DortaVan.Ecu.Common;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Alerts;
using DortaVan.Ecu.Logger.Configuration;
using DortaVan.Ecu.Logger.Configuration.Dev;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Ecu.Logger.Configuration.User;
using DortaVan.Ecu.Logger.FileLogger;
using DortaVan.Flasher.Services.CarLogger.Alerts;
using DortaVan.Flasher.Services.CarLogger.Gauges;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Expressions;
using DortaVan.Flasher.Client.Spoolstreet;
using DortaVan.Flasher.Services.AppFiles;
using Xamarin.Forms;

namespace DortaVan.Flasher.Services.CarLogger
{
    public class CarLoggerModule : Autofac.Module
    {
        /// <summary>
        /// Order matters only where an interface has several registrations. Autofac then hands out
        /// the last one for a single resolve, and all of them in registration order for an
        /// IEnumerable.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            AddCore(builder);
            // Each service here is registered only under its interface, so resolving the concrete
            // class itself fails; depend on the interface.
            builder.RegisterType<LogFileParser>().As<ILogFileParser>().SingleInstance();
            builder.RegisterType<LoggerFileService>().As<ILoggerFileService>().SingleInstance();
            builder.RegisterType<LoggerFileNameFactory>().As<ILoggerFileNameFactory>().SingleInstance();
            builder.RegisterType<LoggerPreferenceService>().As<ILoggerPreferenceService>().SingleInstance();
            builder.RegisterType<LoggerService>().As<ILoggerService>().SingleInstance();
            builder.RegisterType<GaugeLogDefinitionConfigurationService>().As<IGaugeLogDefinitionConfigurationService>().SingleInstance();
            builder.RegisterType<CommunicationModuleIdProvider>().As<ICommunicationModuleIdProvider>().SingleInstance();
            builder.RegisterType<ConfigurableMeasurementNameProvider>().As<IConfigurableMeasurementNameProvider>().SingleInstance();
            builder.RegisterType<GaugeLogMeasurementTransformer>().As<IGaugeLogMeasurementTransformer>().SingleInstance();
            builder.RegisterType<LoggerAlertMeasurementHandlerFactory>().As<ILoggerAlertMeasurementHandlerFactory>().SingleInstance();
            builder.RegisterType<SpoolstreetClient>().As<ISpoolstreetClient>().SingleInstance();
            // The template app file (FilesModule's provider) comes before the user's file, which the repository reads last.
            builder.Register(c => c.Resolve<LoggerTemplateAppFileProvider>()).As<ITemplateFileProvider>();
            // One singleton serves both ILoggerTemplateUserFileProvider and ITemplateFileProvider.
            // Because it is the last ITemplateFileProvider registration, a plain
            // ITemplateFileProvider dependency receives this user provider. An
            // IEnumerable<ITemplateFileProvider> yields the app provider first and this one
            // second, so moving these lines changes that order. The app provider lambda above
            // fails at resolve unless the concrete LoggerTemplateAppFileProvider is itself
            // registered.
            builder.RegisterType<LoggerTemplateUserFileProvider>().As<ILoggerTemplateUserFileProvider>().As<ITemplateFileProvider>().SingleInstance();
            // The alert sound is played by the platform.
            builder.Register(s => DependencyService.Get<ISoundPlayer>()).As<ISoundPlayer>();
        }

        /// <summary>
        /// Registers the shared logger and ECU client core through the AutofacExtensions helper,
        /// interface first and implementation second.
        /// </summary>
        private void AddCore(ContainerBuilder builder)
        {
            builder.RegisterType<IDateTimeProvider, SystemDateTimeProvider>().SingleInstance();
            builder.RegisterType<ILoggerScopeBuilder, LoggerScopeBuilder>().SingleInstance();
            builder.RegisterType<ILoggerDefinitionsRepository, LoggerDefinitionsRepository>().SingleInstance();
            builder.RegisterType<IModuleDataReaderBuilder, ModuleDataReaderBuilder>().SingleInstance();
            builder.RegisterType<ILoggerDefinitionEcuPointersFactory, LoggerDefinitionEcuPointersFactory>().SingleInstance();
            builder.RegisterType<ILoggerDefinitionLocatorTemplateRepository, LoggerDefinitionLocatorTemplateRepository>().SingleInstance();
            builder.RegisterType<ILoggerMeasurementsTransformer, LoggerMeasurementsTransformer>().SingleInstance();
            builder.RegisterType<ILoggerDefinitionTemplateRepository, LoggerDefinitionTemplateRepository>().SingleInstance();
            builder.RegisterType<IExpressionEvaluator, ExpressionEvaluator>().SingleInstance();
            builder.RegisterType<ITemplateFileRepository, TemplateFileRepository>().SingleInstance();
            builder.RegisterType<ILoggerDefinitionUnitConversionTemplateRepository, LoggerDefinitionUnitConversionTemplateRepository>().SingleInstance();
            builder.RegisterType<IDevLoggerDefinitionRepository, DevLoggerDefinitionRepository>().SingleInstance();
            builder.RegisterType<ILoggerEnvironmentContextAccessor, AppLoggerEnvironmentContextAccessor>().SingleInstance();
            builder.RegisterType<IAutoLogDetector, PedalPositionAutoLogDetector>().SingleInstance();
            builder.RegisterType<ITemplateFileValidator, TemplateFileValidator>().SingleInstance();
            builder.RegisterType<ILoggerDefinitionsUserConfigurationService, LoggerDefinitionsUserConfigurationService>().SingleInstance();
            builder.RegisterType<ILoggerUnitsUserConfigurationService, LoggerUnitsUserConfigurationService>().SingleInstance();
            builder.RegisterType<ILoggerAlertsUserConfigurationService, LoggerAlertsUserConfigurationService>().SingleInstance();
            builder.RegisterType<ILoggerAlertDestination, LoggerAlertDestination>().SingleInstance();
            builder.RegisterType<ILoggerDefinitionDisplayTemplateRepository, LoggerDefinitionDisplayTemplateRepository>().SingleInstance();
            builder.RegisterType<IDynamicLoggerDefinitionRepository, DynamicLoggerDefinitionRepository>().SingleInstance();
            builder.RegisterType<ILoggerDefinitionBuffersDistributionFactory, LoggerDefinitionBuffersDistributionFactory>().SingleInstance();
            builder.RegisterType<IFeatureFlagAccessor, AppLoggerFeatureFlagAccessor>().SingleInstance();
            builder.RegisterType<IRetryPolicyExecutor, RetryPolicyExecutor>().SingleInstance();
            builder.RegisterType<IEcuRequestBuilder, EcuRequestBuilder>().SingleInstance();
            builder.RegisterType<ITcpClientConnector, TcpClientConnector>().SingleInstance();

            // Scans the assembly that holds EcuCommand<> and registers the MediatR mediator
            // together with the handlers it finds there, so ECU commands are sent through
            // IMediator.
            builder.RegisterMediatR(typeof(DortaVan.Ecu.Client.Commands.EcuCommand<>).Assembly);
            // Open generic registration: each MediatR request that fits RetryBehavior's type
            // parameters passes through a retry behavior in its pipeline before reaching its
            // handler. It is not SingleInstance, so a new behavior is created per resolve.
            builder.RegisterGeneric(typeof(RetryBehavior<,>)).As(typeof(IPipelineBehavior<,>));
            builder.RegisterType<IEcuConnectionFactory, EcuConnectionFactory>().SingleInstance();
        }
    }
}
