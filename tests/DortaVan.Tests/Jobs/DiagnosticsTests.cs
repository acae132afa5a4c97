using System;
using System.Linq;
using AndroidHost;
using CarSimulator;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    /// <summary>
    /// J15-J17 from the Diagnostics page, reached as a user does with a car the backend does not support
    /// (software SWFL-00005C99, which no catalogue entry or engine knows): connect, Check support, the module read, back.
    /// </summary>
    [Collection("App")]
    public class DiagnosticsTests : IDisposable
    {
        private readonly AppSession _app = new AppSession();
        private readonly SimulatorHost _car = new SimulatorHost(UnknownCar()).Start(0, 0);
        private HostScreen _screen;

        public void Dispose()
        {
            _app.Dispose();
            _car.Dispose();
        }

        private EcuModule Dme => _car.Car[Car.DmeMaster];

        private static Car UnknownCar()
        {
            var car = Car.Create("single");
            var svk = car[Car.DmeMaster].Identifiers[0xF101];
            for (var i = 0; i + 1 < svk.Length; i++)
                if (svk[i] == 0x5C && svk[i + 1] == 0x64)
                    svk[i + 1] = 0x99;
            return car;
        }

        private void OpenDiagnostics()
        {
            _app.Enet = $"127.0.0.1:{_car.TcpPort}:{_car.UdpPort}";
            _app.Register();
            Android.App.Application.DataDirectory = _app.Data;
            Preferences.Set("dev_mode", true);
            _screen = _app.Start();
            Assert.True(_app.Shows("LoginPage"), _screen.Render());
            _app.SignIn();
            Assert.True(_app.Shows("CableNotConnectedPage"), _screen.Render());
            _screen.Tap(_screen.Find("button: Connect"));
            Assert.True(_screen.WaitFor(s => s.Contains("[dialog]  Missing engine code"), TimeSpan.FromSeconds(40)), _screen.Render());
            _screen.Answer("OK");
            Assert.True(_app.Shows("MyCarPage"), _screen.Render());
            _screen.Tap(_screen.Find("button: Check support"));
            Assert.True(_app.Shows("ReadModulePage", 40), _screen.Render());
            _screen.Tap(_screen.Find("bar: ic_back"));
            Assert.True(_app.Shows("DiagnosticsPage"), _screen.Render());
        }

        /// <summary>Taps a command of the page and returns the result popup's message; the popup is closed.</summary>
        private string Run(string button)
        {
            Assert.True(_screen.WaitFor(s => s.StartsWith("== DiagnosticsPage") && s.Contains("button: " + button)), _screen.Render());
            _screen.Tap(_screen.Find("button: " + button));
            Assert.True(_app.Shows("UserMessagePopup", 30), _screen.Render());
            var message = _screen.Elements[4];
            _screen.Tap(_screen.Find("button: OK"));
            return message;
        }

        [Fact]
        public void Read_module_shows_the_ecu_information_and_its_swe_list()
        {
            OpenDiagnostics();
            _screen.Tap(_screen.Find("button: Read module"));

            Assert.True(_screen.WaitFor(s => s.StartsWith("== ReadModulePage") && s.Contains("CALID: 9WBS8652"), TimeSpan.FromSeconds(30)), _screen.Render());
            Assert.Contains("item: SWFL-00005C99-012.004.002", _screen.Render());
        }

        [Fact]
        public void Resets_actuators_and_clear_dtc_report_their_result_and_change_the_car()
        {
            OpenDiagnostics();

            Assert.Equal("label: Ignition off success", Run("Ignition off"));
            Assert.False(_car.Car.IgnitionOn);
            Assert.Equal("label: Wastegate opened success", Run("Open wastegate"));
            Assert.Equal(new byte[] { 1 }, Dme.IoControls[0x0F0B]);
            Assert.Equal("label: Exhaust closed success", Run("Close exhaust flap"));
            Assert.Equal(new byte[] { 0 }, Dme.IoControls[0x0F0C]);
            var resets = Dme.ResetCount;
            Assert.Equal("label: Reset ECU success", Run("Reset ECU"));
            Assert.Equal(resets + 1, Dme.ResetCount);
            Assert.Equal("label: All DTCs cleared", Run("Clear DTC"));
            Assert.Empty(Dme.Dtcs);

            Assert.True(_screen.WaitFor(s => s.Contains("button: Reset adaption")), _screen.Render());
            _screen.Tap(_screen.Find("button: Reset adaption"));
            Assert.True(_app.Shows("ResetAdaptationPage"), _screen.Render());
            _screen.Tap(_screen.Find("checkbox"));
            _screen.Tap(_screen.Find("button: Reset adaption reset"));
            Assert.True(_app.Shows("UserMessagePopup", 30), _screen.Render());
            Assert.Equal("label: Adaptions reset success", _screen.Elements[4]);
            Assert.Equal(new[] { "2E-84-00", "01-48-00" }, Dme.RoutineLog.Where(r => r.Routine is 0xF030 or 0xF031)
                .Select(r => BitConverter.ToString(r.Options)).ToArray());
        }

        [Fact]
        public void A_command_the_car_refuses_shows_its_failure_and_leaves_the_car_as_it_was()
        {
            OpenDiagnostics();
            _car.Car.EngineRpm = 800;

            Assert.DoesNotContain("success", Run("Open wastegate"));
            Assert.False(Dme.IoControls.ContainsKey(0x0F0B));
        }
    }
}
