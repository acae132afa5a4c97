using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using Xunit;

namespace DortaVan.Tests.Ecu.Logger
{
    public class LoggerLoopThreadTests
    {
        /// <summary>Returns a new list (same codes) on every call, as the user store does.</summary>
        private class Repositories : ILoggerDefinitionsRepository, IDynamicLoggerDefinitionRepository
        {
            public bool Empty { get; init; }
            public int Calls;

            public Task<IReadOnlyList<LoggerDefinitionRecord>> GetEnabledAsync(ModuleId moduleId, string vin, string engine, string ecuArchitecture)
            {
                Interlocked.Increment(ref Calls);
                return Task.FromResult<IReadOnlyList<LoggerDefinitionRecord>>(
                    Empty ? new List<LoggerDefinitionRecord>() : new List<LoggerDefinitionRecord> { new() { Code = "ENGINE" } });
            }

            public Task<IReadOnlyList<DynamicLoggerDefinitionRecord>> GetEnabledAsync(ModuleId moduleId, string vin, IReadOnlyList<LoggerDefinitionRecord> records) =>
                Task.FromResult<IReadOnlyList<DynamicLoggerDefinitionRecord>>(new List<DynamicLoggerDefinitionRecord>());

            public IReadOnlyList<DynamicLoggerDefinitionRecord> Create(IReadOnlyList<LoggerDefinitionRecord> records) => new List<DynamicLoggerDefinitionRecord>();
        }

        private class Readers : IModuleDataReaderBuilder, IModuleDataReader
        {
            public int Built;
            public IModuleDataReaderBuilder Create() => this;
            public IModuleDataReaderBuilder WithConnection(IEcuConnection connection) => this;
            public IModuleDataReaderBuilder WithModule(ModuleId moduleId, LoggerCarInfo loggerCarInfo, LoggerCarModuleInfo moduleInfo) => this;
            public IModuleDataReaderBuilder WithDefinitions(IReadOnlyList<LoggerDefinitionRecord> definitions, IReadOnlyList<DynamicLoggerDefinitionRecord> dynamicDefinitions) => this;
            public Task<IModuleDataReader> BuildAsync()
            {
                Interlocked.Increment(ref Built);
                return Task.FromResult<IModuleDataReader>(this);
            }

            public IReadOnlyList<LoggerDefinitionRecord> HandledDefinitions => new List<LoggerDefinitionRecord>();
            public IReadOnlyList<DynamicLoggerDefinitionRecord> HandledDynamicDefinitions => new List<DynamicLoggerDefinitionRecord>();
            public ModuleId ModuleId => ModuleId.DME_MASTER;
            public Task InitializeAsync() => Task.CompletedTask;
            public void EnsureValidModuleSelected() { }
            public Task EnsureValidCarConnectedAsync() => Task.CompletedTask;
            public async Task<IReadOnlyDictionary<UDS_RecordIdentifier, byte[]>> ReadAsync()
            {
                await Task.Delay(10);
                return new Dictionary<UDS_RecordIdentifier, byte[]>();
            }

            public LogMeasurements GetMeasurements(IReadOnlyDictionary<UDS_RecordIdentifier, byte[]> data) => default;
        }

        private static async Task RunAsync(Repositories repositories, Readers readers)
        {
            var context = new LoggerScopeContext(null, new LoggerCarInfo("127.0.0.1", 6801, "WBA00000000000001", "B58", "AURIX"),
                new List<ILoggerMeasurementHandler>(),
                new Dictionary<ModuleId, LoggerCarModuleInfo> { [ModuleId.DME_MASTER] = new("A2L1", null) });
            var loop = new LoggerLoopThread(repositories, repositories, readers, null, context);
            loop.Start();
            await Task.Delay(300);
            loop.Dispose();
        }

        [Fact]
        public async Task Equal_definitions_keep_the_readers()
        {
            var readers = new Readers();
            await RunAsync(new Repositories(), readers);
            Assert.Equal(1, readers.Built);
        }

        [Fact]
        public async Task Without_a_reader_the_loop_waits()
        {
            var repositories = new Repositories { Empty = true };
            await RunAsync(repositories, new Readers());
            Assert.InRange(repositories.Calls, 1, 10);
        }
    }
}
