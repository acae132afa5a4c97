using System.Linq;
using System.Threading.Tasks;
using Autofac;
using CarSimulator;
using DortaVan.Cache.Core;
using DortaVan.Cache.Repositories;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Configuration;
using DortaVan.Ecu.Logger.Configuration.Dev;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Ecu.Logger.Configuration.Templates.Files.Storage;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Expressions;
using DortaVan.Tests.EcuClient;
using MediatR;
using Xunit;

namespace DortaVan.Tests.Ecu.Logger
{
    public class LoggerScopeSimulatorTests
    {
        private class FirstSample : ILoggerMeasurementHandler, IFeatureFlagAccessor
        {
            public TaskCompletionSource<LogMeasurements> Received { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
            public bool IncludeLoggerDefinitionsWithDeveloperMode => false;

            public Task HandleAsync(ModuleId moduleId, LogMeasurements measurements)
            {
                Received.TrySetResult(measurements);
                return Task.CompletedTask;
            }
        }

        private static XlsxTemplateProvider Template() => new(TemplateFileOptions.Default,
            ("Definitions", new[]
            {
                new object[] { "Code", "Group", "Unit", "Name", "InitiallySelected" },
                new object[] { "ENGINE", "StaticUnits", "1/min", "Engine Speed", true },
                new object[] { "TORQUE_INTERNAL", "Torque", "Nm", "Torque", true },
            }),
            ("Locators", new[]
            {
                new object[] { "DefinitionCode", "EcuParamId", "EcuParamAddress", "A2L", "DataLength", "DataType", "Factor" },
                new object[] { "ENGINE", "0x4807", null, null, 2, "uint16", 1 },
                new object[] { "TORQUE_INTERNAL", null, "0x50000010", "A2L1", 2, "int16", 0.5 },
            }),
            ("UnitConversions", new[]
            {
                new object[] { "SourceGroup", "SourceUnit", "DestinationUnit", "DestinationPrecision", "ConversionExpression" },
                new object[] { "Torque", "Nm", "ft-lb", 0, "x * 0.737562" },
            }));

        [Fact]
        public async Task A_scope_reads_live_values_from_the_car()
        {
            using var simulator = new SimulatorHost().Start(0, 0);
            simulator.Car.EngineRpm = 2000;
            simulator.Car[Car.DmeMaster].WriteMemory(0x50000010, new byte[] { 0x58, 0x02 }); // 600 × 0.5 Nm
            using var container = EcuMediator.Build();
            var evaluator = new ExpressionEvaluator();
            var templates = new TemplateFileRepository(evaluator, new[] { Template() }, new InMemoryHashedRepository<RecordsCollection>());
            var selections = new AkavacheRepository<LoggerDefinitionUserConfiguration>(new TrueInMemoryCacheService());
            var units = new AkavacheRepository<LoggerUnitUserConfiguration>(new TrueInMemoryCacheService());
            await units.SetAsync(simulator.Car.Vin, "Torque", new LoggerUnitUserConfiguration { SourceGroup = "Torque", DestinationUnit = "ft-lb" });
            var handler = new FirstSample();

            var scope = await new LoggerScopeBuilder(
                    new LoggerDefinitionsRepository(new LoggerDefinitionTemplateRepository(evaluator, templates, handler), selections),
                    new DynamicLoggerDefinitionRepository(selections),
                    new ModuleDataReaderBuilder(new LoggerDefinitionBuffersDistributionFactory(
                            new LoggerDefinitionEcuPointersFactory(new LoggerDefinitionLocatorTemplateRepository(templates)),
                            new DevLoggerDefinitionRepository(new TestEnvironment())),
                        new CommunicationModuleIdProvider(), container.Resolve<IMediator>(), container.Resolve<IEcuRequestBuilder>()),
                    new LoggerMeasurementsTransformer(units, new LoggerDefinitionUnitConversionTemplateRepository(templates), evaluator),
                    container.Resolve<IEcuConnectionFactory>())
                .Create()
                .WithCarInfo(new LoggerCarInfo("127.0.0.1", simulator.TcpPort, simulator.Car.Vin, "S58", "AURIX"))
                .WithMasterEcuLogging(new LoggerCarModuleInfo("A2L1", null))
                .WithMeasurementsHandler(handler)
                .BuildAsync();
            scope.Start();
            var sample = await handler.Received.Task.WaitAsync(System.TimeSpan.FromSeconds(20));
            scope.Stop();
            await scope.DisposeAsync();

            var values = sample.Measurements.ToDictionary(x => x.Code);
            Assert.Equal(2000, values["ENGINE"].Value);
            Assert.Equal("ft-lb", values["TORQUE_INTERNAL"].Unit);
            Assert.Equal(300 * 0.737562, values["TORQUE_INTERNAL"].Value, 6);
            Assert.Equal(300 * 2000 / 7120d, values["POWER_INTERNAL"].Value, 6);
        }
    }
}
