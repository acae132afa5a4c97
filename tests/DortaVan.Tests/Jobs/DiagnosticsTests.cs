using System;
using System.Linq;
using AndroidHost;
using CarSimulator;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    /// <summary>
    /// J15–J18 from the Diagnostics page, reached as a user does: car page, Check support, Flash, Diagnostics
    /// (car stand-in on loopback).
    /// </summary>
    [Collection("App")]
    public class DiagnosticsTests : IDisposable
    {
        private readonly AppSession _app = new AppSession();
        private readonly SimulatorHost _car = new SimulatorHost(Car.Create("single")).Start(0, 0);
        public void Dispose()
        {
            _app.Dispose();
            _car.Dispose();
        }

        private HostScreen Screen => _app.Screen;
        private EcuModule Dme => _car.Car[Car.DmeMaster];

        /// <summary>Taps the button of the list item labelled so.</summary>
        private void TapItem(string label)
        {
            var n = Screen.Find("label: " + label);
            Assert.True(n > 0, $"'{label}' not on screen:\n{Screen.Render()}");
            Screen.Tap(Screen.Elements.Select((text, i) => (text, i)).First(e => e.i >= n && e.text.StartsWith("button:")).i + 1);
        }

        /// <summary>Connects the car and opens Diagnostics from the flash hub; licensed: the user's flasher licence redeemed there first.</summary>
        private void OpenDiagnostics(bool licensed = false)
        {
            _app.Register();
            if (licensed)
                _app.Server.Shop.AddOrderItem(AppSession.Email, "license.flash.001", "Flasher");
            _app.Connect(_car);
            _app.Tap("button: Check support");
            _app.WaitFor("[dialog] Supported This car is supported.");
            Screen.Answer("OK");
            OpenFromCarPage(licensed);
        }

        private void OpenFromCarPage(bool licensed)
        {
            _app.Tap("button: Flash");
            _app.Through("FlashCarStepsManagerPage", "Custom code update available");
            if (licensed)
            {
                TapItem("Flasher");
                _app.Through("BuyFlashStagePage");
                _app.Tap("button: Redeem");
                _app.WaitFor("[dialog]  Confirmation");
                Screen.Answer("OK");
                _app.WaitFor("[dialog]  Completed", 30);
                Screen.Answer("OK");
                _app.Through("FlashCarStepsManagerPage");
            }
            _app.Tap("button: Diagnostics");
            _app.Through("DiagnosticsPage");
        }

        /// <summary>Taps a button and returns the result popup's message; the popup is closed.</summary>
        private string Run(Action tap, string page = "DiagnosticsPage")
        {
            _app.Through(page);
            tap();
            Assert.True(_app.Shows("UserMessagePopup", 30), Screen.Render());
            var message = Screen.Elements[4];
            _app.Tap("button: OK");
            _app.Through(page);
            return message;
        }

        private string Run(string button) => Run(() => _app.Tap("button: " + button));

        [Fact]
        public void J15_J16_fault_codes_are_listed_and_cleared_and_the_module_read()
        {
            OpenDiagnostics();
            _app.Tap("button: Read DTC");
            _app.WaitFor("label: 120308");
            Assert.Contains("label: 1F2E01", Screen.Render());

            Assert.Equal("label: All DTCs cleared", Run(() => _app.Tap("button: Clear"), "ReadDtcPage"));
            Assert.Empty(Dme.Dtcs);
            Assert.True(Screen.WaitFor(s => !s.Contains("1F2E01")), Screen.Render());

            _app.Tap("bar: ic_back");
            _app.Through("DiagnosticsPage");
            _app.Tap("button: Read module");
            Assert.True(Screen.WaitFor(s => s.StartsWith("== ReadModulePage") && s.Contains("CALID: 9WBS8652"), TimeSpan.FromSeconds(30)), Screen.Render());
            Assert.Contains("item: SWFL-00005C64-012.004.002", Screen.Render());
        }

        [Fact]
        public void J17_resets_and_actuators_report_their_result_and_change_the_car()
        {
            OpenDiagnostics(licensed: true);
            // The first licensed run keeps a backup of the coding; the car's coding is then lost and restored.
            var coding = Dme.Identifiers[0x3000].ToArray();
            _app.Tap("button: Restore coding");
            _app.Through("ProcessCompletedPage");
            _app.Tap("button: Back to my car");
            _app.Through("MyCarPage", "Custom code update available");
            OpenFromCarPage(licensed: false);
            Array.Clear(Dme.Identifiers[0x3000]);

            var fem = _car.Car[Car.Cas];
            var resets = (Dme.ResetCount, fem.ResetCount);
            var steps = new (string Button, string Message, Func<bool> Done)[]
            {
                ("Ignition off", "Ignition off success", () => !_car.Car.IgnitionOn),
                ("Ignition on", "Ignition on success", () => _car.Car.IgnitionOn),
                ("Reset ECU", "Reset ECU success", () => Dme.ResetCount == resets.Item1 + 1),
                ("Reset FEM", "Reset FEM success", () => fem.ResetCount == resets.Item2 + 1),
                ("Open wastegate", "Wastegate opened success", () => Dme.IoControls[0x0F0B][0] == 1),
                ("Close wastegate", "Wastegate closed success", () => Dme.IoControls[0x0F0B][0] == 0),
                ("Auto wastegate", "Wastegate auto success", () => !Dme.IoControls.ContainsKey(0x0F0B)),
                ("Test wastegate", "Wastegate test: open OK, closed OK, auto OK", 
                    () => string.Concat(Dme.RoutineLog.TakeLast(3).Select(r => $"{r.Routine:X4}:{r.Options[0]} ")) == "0F0B:1 0F0B:0 0F0B:2 "),
                ("Open exhaust flap", "Exhaust opened success", () => Dme.IoControls[0x0F0C][0] == 1),
                ("Close exhaust flap", "Exhaust closed success", () => Dme.IoControls[0x0F0C][0] == 0),
                ("Auto exhaust flap", "Exhaust auto success", () => !Dme.IoControls.ContainsKey(0x0F0C)),
            };
            foreach (var (button, message, done) in steps)
            {
                Assert.Equal("label: " + message, Run(button));
                Assert.True(done(), button);
            }

            _app.Tap("button: Reset adaption");
            _app.Through("ResetAdaptationPage");
            _app.Tap("checkbox");
            Assert.Equal("label: Adaptions reset success", Run(() => _app.Tap("button: Reset"), "ResetAdaptationPage"));
            Assert.Equal(new[] { "2E-84-00", "01-48-00" }, Dme.RoutineLog.Where(r => r.Routine is 0xF030 or 0xF031)
                .Select(r => BitConverter.ToString(r.Options)).ToArray());

            _app.Tap("bar: ic_back");
            _app.Through("DiagnosticsPage");
            _app.Tap("button: Restore coding");
            _app.Through("ProcessCompletedPage");
            Assert.Contains("label: Success", Screen.Render());
            Assert.Equal(coding, Dme.Identifiers[0x3000]);
        }

        [Fact]
        public void J17_a_command_the_car_refuses_reports_its_failure_and_leaves_the_car_as_it_was()
        {
            OpenDiagnostics();
            _car.Car.EngineRpm = 800;

            Assert.Equal("label: Unable to set wastegate status open", Run("Open wastegate"));
            Assert.False(Dme.IoControls.ContainsKey(0x0F0B));
        }

        [Fact]
        public void J18_each_custom_code_feature_reads_its_value_from_the_car_and_writes_a_new_one()
        {
            Dme.DifVariants[0x08] += "CCv7.1_";
            OpenDiagnostics(licensed: true);
            _app.Tap("button: Custom code feature diagnostics");
            _app.Through("CustomCodeFeatureDiagnosticsPage");
            var ram = Dme.Memory.Single(a => a.Name == "RAM").Data;

            // Page, set item (and the value picked), the value's name in the results, its address in the
            // backend's template (RAM offset), the value the car then holds.
            var features = new (string Page, string Set, string Pick, string Name, int Offset, byte Value)[]
            {
                ("Antilag diag", "Custom code configure", "3200 RPM", "Antilag Standing RPM Setpoint", 0x1005, 32),
                ("Burble diag", "Custom code slot 3", null, "Burble Slot", 0x1002, 3),
                ("Ethanol override diag", "Custom code enable", null, "Ethanol Override Status", 0x1006, 1),
                ("Exhaust flap diag", "Custom code open", null, "Exhaust Flap OTF Status", 0x1008, 2),
                ("Max cooling diag", "Custom code enable", null, "Max Cooling Status", 0x1003, 1),
                ("Switchable map diag", "Custom code slot 4", null, "Switchable Map Slot", 0x1004, 4),
                ("Valet mode diag", "Custom code enable", null, "Valet Mode Status", 0x1009, 1),
            };
            foreach (var (page, set, pick, name, offset, value) in features)
            {
                ram[offset] = 5;
                _app.Through("CustomCodeFeatureDiagnosticsPage");
                TapItem(page);
                Assert.True(Screen.WaitFor(s => s.Contains("label: Custom code read active")), Screen.Render());
                var view = Screen.Render().Split('\n')[0][3..].Trim();
                Assert.Equal($"label: Active {name}: 5", Run(() => TapItem("Custom code read active"), view));
                Assert.Equal($"label: Active {name}: {value}", Run(() =>
                {
                    TapItem(set);
                    if (pick != null)
                    {
                        _app.WaitFor("[dialog]");
                        Screen.Answer(pick);
                    }
                }, view));
                Assert.Equal(value, ram[offset]);
                _app.Tap("bar: ic_back");
            }
            // Each write is confirmed and made the active configuration (the template's two flags).
            Assert.Equal(new byte[] { 1, 1 }, ram[0x1000..0x1002]);
        }
    }
}
