using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using CarSimulator;
using DortaVan.Ecu.Client.Commands;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using MediatR;
using Xunit;

namespace DortaVan.Tests.EcuClient
{
    /// <summary>
    /// The DortaVan.Ecu.Client client over loopback against the car simulator, commands sent through MediatR.
    /// </summary>
    public class EcuClientSimulatorTests : IAsyncDisposable
    {
        private readonly IContainer _container = EcuMediator.Build();
        private readonly IMediator _mediator;
        private SimulatorHost _car;
        private IEcuConnection _connection;

        private record MemoryDefinition(uint StartAddress, byte Length) : IMemoryDataDefinition;
        private record IdDefinition(ushort Id, byte Length) : IIdDataDefinition;

        public EcuClientSimulatorTests()
        {
            // The client blocks a pool thread while it waits for a reply that pool threads deliver.
            ThreadPool.SetMinThreads(32, 32);
            _mediator = _container.Resolve<IMediator>();
        }

        /// <summary>
        /// Starts the simulated car on free loopback ports, connects and, unless null, initializes
        /// the module through MediatR.
        /// </summary>
        private async Task ConnectAsync(ModuleId? moduleId = ModuleId.DME, string profile = "single")
        {
            _car = new SimulatorHost(Car.Create(profile)).Start(0, 0);
            _connection = await _container.Resolve<IEcuConnectionFactory>().CreateAsync("127.0.0.1", _car.TcpPort);
            if (moduleId != null)
            {
                Assert.True((await _mediator.Send(new InitializeModuleCommand(_connection) { ModuleId = moduleId.Value })).Success);
            }
        }

        public async ValueTask DisposeAsync()
        {
            if (_connection != null)
            {
                await _connection.DisposeAsync();
            }
            _car?.Dispose();
            _container.Dispose();
        }

        [Fact]
        public async Task ReadsTheVin()
        {
            await ConnectAsync();

            var result = await _mediator.Send(new GetVinQuery(_connection));

            Assert.Equal(_car.Car.Vin, result.VIN);
        }

        [Theory]
        [InlineData("single", false, "SWFL-00005C64-012.004.002")]
        [InlineData("dual", true, "SWFL-00004ACF-008.010.001")]
        public async Task ReadsTheSvkAndDualEcus(string profile, bool dualEcus, string swfl)
        {
            await ConnectAsync(profile: profile);

            var result = await _mediator.Send(new GetSvkRecordQuery(_connection));

            Assert.Equal(dualEcus, result.DualEcus);
            Assert.Contains(swfl, result.Items.Single().SweVersions.Select(x => x.GetXweString()));
            Assert.Equal(new byte[] { 0x21, 0x06, 0x15 }, result.CurrentFingerprint.Take(3));
        }

        [Fact]
        public async Task ReadsSerialNumberAndManufacturingDate()
        {
            await ConnectAsync();

            var serial = await _mediator.Send(new GetEcuSerialNumberQuery(_connection));
            var date = await _mediator.Send(new GetManufacturingDateQuery(_connection));

            Assert.Equal("8471012563", serial.SerialNumber);
            Assert.Equal("June 15 2021", date.ManufacturingDate);
        }

        [Fact]
        public async Task ReadsABcdSerialNumber()
        {
            await ConnectAsync();
            _car.Car[Car.DmeMaster].Identifiers[0xF18C] = new byte[] { 0x71, 0x23, 0x45, 0x67, 0x89 };

            var serial = await _mediator.Send(new GetEcuSerialNumberQuery(_connection));

            Assert.Equal("7123456789", serial.SerialNumber);
        }

        [Fact]
        public async Task ReadsTheActiveSession()
        {
            await ConnectAsync();
            _car.Car[Car.DmeMaster].Session = 0x03;

            var result = await _mediator.Send(new FetchModuleActiveDiagnosticSessionQuery(_connection));

            Assert.Equal(UDS_DiagMode.ECUEXTDIAG, result.ActiveDiagSession);
        }

        [Fact]
        public async Task DefinesAndReadsDynamicData()
        {
            await ConnectAsync();
            _car.Car[Car.DmeMaster].WriteMemory(0x50000010, new byte[] { 0xDE, 0xAD, 0xBE, 0xEF });
            var define = new DynamicallyDefineDataCommand(_connection,
                new Dictionary<UDS_RecordIdentifier, IEnumerable<IMemoryDataDefinition>>
                    { [UDS_RecordIdentifier.MG1_DDDI_0] = new[] { new MemoryDefinition(0x50000010, 4) } },
                new Dictionary<UDS_RecordIdentifier, IEnumerable<IIdDataDefinition>>
                    { [UDS_RecordIdentifier.MG1_DDDI_1] = new[] { new IdDefinition((ushort)UDS_RecordIdentifier.SGBDIndex, 3) } });

            var defined = await _mediator.Send(define);
            Assert.True(defined.Success);
            var read = await _mediator.Send(new ReadDynamicallyDefinedDataQuery(
                new[] { UDS_RecordIdentifier.MG1_DDDI_0, UDS_RecordIdentifier.MG1_DDDI_1 }, _connection));

            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, read.Data[UDS_RecordIdentifier.MG1_DDDI_0]);
            Assert.Equal(new byte[] { 0x00, 0xF1, 0x50 }, read.Data[UDS_RecordIdentifier.MG1_DDDI_1]);
        }

        [Fact]
        public async Task SwitchesIgnitionViaCas()
        {
            await ConnectAsync(ModuleId.CAS);

            var result = await _mediator.Send(new RetryIgnitionPowerViaCasCommand(_connection) { StateOn = false });

            Assert.True(result.Success);
            Assert.False(_car.Car.IgnitionOn);
        }

        [Fact]
        public async Task DiscoversTheCarAtTheConfiguredAddress()
        {
            await ConnectAsync(null);

            var result = await _mediator.Send(new GetDetectedEcuQuery { Target = new IPEndPoint(IPAddress.Loopback, _car.UdpPort) });

            Assert.Equal(_car.Car.Vin, result.VIN);
            Assert.Equal(_car.Car.Mac, result.MAC);
            Assert.Equal(IPAddress.Loopback, result.IpEndpoint.Address);
        }

        [Fact]
        public async Task RetriesAFailingReply()
        {
            await ConnectAsync();

            var result = await _mediator.Send(new ReadDynamicallyDefinedDataQuery(new[] { UDS_RecordIdentifier.MG1_DDDI_3 }, _connection));

            Assert.False(result.Success);
            Assert.Equal(6, _car.Gateway.Requests.Count(x => x.Request.SequenceEqual(new byte[] { 0x22, 0xF3, 0x03 })));
        }

        [Fact]
        public async Task ReplyToTesterPresentDoesNotAnswerTheNextRequest()
        {
            await ConnectAsync(null);
            _connection.Context.UpdateActiveModule(ModuleId.DME);
            var builder = _container.Resolve<IEcuRequestBuilder>();
            await _connection.Send(builder.Create(_connection.Context).TesterPresent().Build());
            await Task.Delay(100);

            var response = await _connection.Send(builder.Create(_connection.Context).ReadDataByIdentifier(UDS_RecordIdentifier.SGBDIndex).Build());

            Assert.Equal(new byte[] { 0x00, 0xF1, 0x50 }, response.Data);
        }
    }
}
