using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CarSimulator;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Files;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Diagnostics.Generic;
using DortaVan.Flasher.Commands.Diagnostics.Wastegate;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using Xunit;
using Car = DortaVan.Flasher.Services.Models.Car;
using SimCar = CarSimulator.Car;

namespace DortaVan.Tests.Commands
{
    /// <summary>The flasher commands (DortaVan.Flasher.Commands) against the simulated car on loopback.</summary>
    [Collection("UdsBmw")]
    public class CommandsTests : IDisposable
    {
        private readonly SimulatorHost _sim = new SimulatorHost(SimCar.Create("single")).Start(0, 0);
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
        private readonly IDevModeAccessor _devMode;
        private readonly CarConnectionService _connection;
        private readonly IDCANService _dcan;
        private readonly IAppContext _app = Fake<IAppContext>.Of();

        public CommandsTests()
        {
            _devMode = Fake<IDevModeAccessor>.Of(("GetEnetIp", _ => $"127.0.0.1:{_sim.TcpPort}:{_sim.UdpPort}"));
            _connection = new CarConnectionService(_devMode);
            var car = new Car
            {
                Fingerprint = "FP1", VIN = _sim.Car.Vin, EcuArchitecture = "AURIX", EcuMaster = new DortaVan.Flasher.Services.Cars.Ecu { A2Lstring = "ABCDEFGHB" }, StockMap = new StockMap { Id = 1 },
                Changesets = new ChangesetCollection(new List<Changeset> { new Changeset { Id = 7, Type = StageType.Stage1, VersionName = "S1", VersionNumber = "1.0" } }),
            };
            _dcan = Fake<IDCANService>.Of(("GetConnectedCar", _ => car));
        }

        public void Dispose()
        {
            _sim.Dispose();
            Directory.Delete(_folder, true);
        }

        [Theory]
        [InlineData("dortavan.stage1", true)]
        [InlineData("dortavan.logger", false)]
        public async Task Stage1FlashWritesTheMapOnlyWithItsLicence(string productId, bool licensed)
        {
            var map = Enumerable.Range(0, 0x1800).Select(i => (byte)(i * 7)).ToArray();
            var history = new List<FlashHistoryItem>();
            var command = new UniFlashStageFirstFlashCommand(null, Fake<DortaVan.Flasher.Services.FlasherState.IDataService>.Of(), _dcan, Fake<ICarsService>.Of(),
                Fake<ICarCompatabilityService>.Of(), Fake<IDirectoryPathFactory>.Of(("GetMapsPath", _ => _folder)), new NativeSum(),
                Fake<IPurchaseService>.Of(("GetPurchases", _ => new List<InAppPurchase> { new InAppPurchase { ProductId = productId } })),
                Fake<IFilesService>.Of(("Exists", _ => true), ("Combine", _ => map.ToArray())), _devMode,
                Fake<IFlashHistoryService>.Of(("AppendFlashHistoryItem", a => { history.Add((FlashHistoryItem)a[1]); return null; })),
                _app, _connection, Fake<IUserDialogs>.Of());

            await command.ExecuteAsync();

            var flash = _sim.Car[SimCar.DmeMaster].Memory.Single(a => a.IsFlash).Data;
            Assert.Equal(licensed ? CommandResultType.Completed : CommandResultType.Error, command.GetResult().Result);
            Assert.Equal(licensed, flash.AsSpan(0, map.Length - 4).SequenceEqual(map.AsSpan(0, map.Length - 4)));
            // The checksum stand-in's rule: the last 4 bytes hold the sum of the bytes before them.
            var sum = map.Take(map.Length - 4).Aggregate(0u, (s, b) => s + b);
            Assert.Equal(licensed, flash.Skip(map.Length - 4).Take(4).SequenceEqual(new[] { (byte)(sum >> 24), (byte)(sum >> 16), (byte)(sum >> 8), (byte)sum }));
            var item = Assert.Single(history);
            Assert.Equal((licensed, StageType.Stage1, licensed ? 7 : null), (item.Success, item.StageType.Value, item.ChangesetId));
        }

        [Fact]
        public async Task DtcsAreReadWithTheirTextsAndCleared()
        {
            var read = new UniFlashReadDtcCommand(_connection, _dcan, Fake<IDtcCodesResolver>.Of(("GetAllDtcCodesAsync", _ =>
                new List<DortaVan.CustomCode.Options.DTC.Models.DtcCode> { new() { Code = "0x001F2E01", Description = "Boost pressure" } })));
            var clear = new UniFlashClearDtcCommand(_devMode, _app, _connection, _dcan);

            await read.ExecuteAsync();
            await clear.ExecuteAsync();

            var codes = read.GetResult().Codes;
            Assert.Equal(new[] { "1F2E01", "120308", "480A12" }, codes.Select(c => c.Code));
            Assert.Equal("Boost pressure", codes[0].Description);
            Assert.Equal(CommandResultType.Completed, clear.GetResult().Result);
            Assert.Empty(_sim.Car[SimCar.DmeMaster].Dtcs);
        }

        [Fact]
        public async Task BurbleSlotIsSetAndReadInTheCustomCodeRam()
        {
            LoggerDefinitionLocatorRecord At(uint address) => new() { EcuParamAddress = address, DataLength = 1 };
            var set = new SetBurbleSlotCommand(_devMode, _app, _connection, _dcan);
            var read = new ReadBurbleSlotCommand(_devMode, _app, _connection, _dcan);
            set.SetTargetValue(3);
            set.SetTargetLocator(At(0x50000010), At(0x50000020), At(0x50000021));
            read.SetTargetLocator(At(0x50000010));

            await set.ExecuteAsync();
            await read.ExecuteAsync();

            var ram = _sim.Car[SimCar.DmeMaster].ReadMemory(0x50000010, 0x12);
            Assert.Equal(CommandResultType.Completed, set.GetResult().Result);
            Assert.Equal(new byte[] { 3, 1, 1 }, new[] { ram[0], ram[0x10], ram[0x11] });
            Assert.Equal("Active Burble Slot: 3", read.GetResult().Message);
        }

        [Theory]
        [InlineData(0, CommandResultType.Completed)]
        [InlineData(2500, CommandResultType.Error)]
        public async Task WastegateOpensOnlyWithTheEngineOff(int engineRpm, CommandResultType expected)
        {
            _sim.Car.EngineRpm = engineRpm;
            var open = new OpenWasteGateCommand(_devMode, _app, _connection, _dcan);

            await open.ExecuteAsync();

            Assert.Equal(expected, open.GetResult().Result);
            Assert.Equal(expected == CommandResultType.Completed, _sim.Car[SimCar.DmeMaster].IoControls.TryGetValue(0x0F0B, out var position) && position[0] == 1);
        }

        /// <summary>The checksum through the native stand-in, as DortaVan.Droid's DME8XYSumService calls it.</summary>
        private class NativeSum : IDME8XYSumService
        {
            [DllImport("DME8XYSum", EntryPoint = "dme8xy_main")]
            private static extern DME8XYSum Main([In] byte[] file, int size, bool openedAsReadOnly);

            public DME8XYSum Execute([In] byte[] input, int size, bool readOnly) => Main(input, size, readOnly);
        }
    }
}
