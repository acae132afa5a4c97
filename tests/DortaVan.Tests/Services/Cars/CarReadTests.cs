using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using CarSimulator;
using DortaVan.Cache;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using Car = CarSimulator.Car;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Services.Cars
{
    /// <summary>Connecting the simulated car through IDCANService (dev-mode ENET address) and reading it.</summary>
    [Collection("UdsBmw")]
    public class CarReadTests : IDisposable
    {
        private readonly IContainer _services = CarTestServices.Build();
        private SimulatorHost _sim;

        private IDCANService Start(string profile)
        {
            _sim = new SimulatorHost(Car.Create(profile)).Start(0, 0);
            Preferences.Set("dev_mode", true);
            Preferences.Set("dev_mode_enet_ip", $"127.0.0.1:{_sim.TcpPort}:{_sim.UdpPort}");
            return _services.Resolve<IDCANService>();
        }

        public void Dispose()
        {
            Preferences.Set("dev_mode_enet_ip", null);
            Preferences.Set("dev_mode", false);
            _services.Dispose();
            _sim?.Dispose();
        }

        private string Serial(byte address) => Encoding.ASCII.GetString(_sim.Car[address].Identifiers[0xF18C]);

        [Theory]
        [InlineData("single", "SWFL-00005C64-012.004.002")]
        [InlineData("dual", "SWFL-00004ACF-008.010.001")]
        public async Task ConnectReadsVinSvkSerialAndCoding(string profile, string swfl)
        {
            var dcan = Start(profile);

            var fingerprint = await dcan.Connect();
            var car = await dcan.GetConnectedCar();
            var coding = await _services.Resolve<ICacheService>().GetObject<byte[]>($"coding.car.{fingerprint}.master");

            Assert.Equal(_sim.Car.Vin, car.VIN);
            Assert.Equal(Serial(Car.DmeMaster), car.EcuMaster.SerialNo);
            Assert.Contains(swfl, car.EcuMaster.SweList);
            Assert.Equal(_sim.Car[Car.DmeMaster].Identifiers[0x3000], coding);
            Assert.Equal("AURIX", car.EcuArchitecture);
            Assert.Equal(("127.0.0.1", _sim.TcpPort), (car.ConnectionIpAddress, car.ConnectionPort));
            Assert.Equal(profile == "dual", car.DualEcus);
            Assert.Equal(profile == "dual" ? Serial(Car.DmeSlave) : null, car.EcuSlave?.SerialNo);
            Assert.Equal(fingerprint, (await _services.Resolve<ICarsService>().GetLastConnectedCar()).Fingerprint);
        }

        /// <summary>The DIF variants (routine 0x0205): SWFL's names custom code and A2L, SWFK's the region.</summary>
        [Theory]
        [InlineData("-CHN", true)]
        [InlineData("-ECE", false)]
        public async Task ChinaRegionIsRefused(string region, bool refused)
        {
            var dcan = Start("single");
            var dme = _sim.Car[Car.DmeMaster];
            var svk = dme.Identifiers[0xF101].Concat(new byte[] { 0x0D, 0, 0, 0x5C, 0x65, 1, 0, 0 }).ToArray();
            svk[3]++;
            dme.Identifiers[0xF101] = svk;
            _sim.Dispatcher.Routines[0x0205] = (m, options) =>
                Encoding.ASCII.GetBytes(options[0] == 0x0D ? "SWFK_G30" + region : "CCv7.1_8652731AB");

            if (refused)
            {
                var e = await Assert.ThrowsAsync<VehicleNotSupportedException>(() => dcan.Connect());
                Assert.Equal(VehicleNotSupportedException.ReasonType.UnsupportedRegion, e.Reason);
                Assert.Null(dcan.ConnectedCarFingerprint);
                Assert.Empty(await _services.Resolve<ICarsService>().GetAll());
                return;
            }

            await dcan.Connect();
            var ecu = (await dcan.GetConnectedCar()).EcuMaster;
            Assert.Equal((CarRegion.Other, "v7.1", "8652731AB"), (ecu.Region, ecu.CustomCodeVersionInstalled, ecu.A2Lstring));
        }
    }
}
