using System;
using System.IO;
using System.Linq;
using AndroidHost;
using CarSimulator;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    /// <summary>
    /// J19–J22: the live logger against the car stand-in (engine speed by identifier, coolant temperature and boost in
    /// the DME's RAM at 0x50000010 / 0x50000011, as the backend stand-in's logger template locates them).
    /// </summary>
    [Collection("App")]
    public class LoggerTests : IDisposable
    {
        private readonly AppSession _app = new AppSession();
        private readonly SimulatorHost _car = new SimulatorHost(Car.Create("single")).Start(0, 0);

        public void Dispose()
        {
            _app.Dispose();
            _car.Dispose();
        }

        private HostScreen Screen => _app.Screen;

        private byte[] Ram => _car.Car[Car.DmeMaster].Memory.First(m => m.Name == "RAM").Data;

        private void WaitFor(string text, int seconds = 30) =>
            Assert.True(Screen.WaitFor(s => s.Contains(text), TimeSpan.FromSeconds(seconds)), Screen.Render());

        private void Tap(string element, int offset = 0)
        {
            WaitFor(element);
            Screen.Tap(Screen.Find(element) + offset);
            Screen.WaitForIdle();
        }

        private void Type(string element, string text)
        {
            WaitFor(element);
            Screen.Type(Screen.Find(element), text);
        }

        private void Answer(string button, string text = null)
        {
            WaitFor("[dialog]");
            WaitFor(button);
            Screen.Answer(button, text);
        }

        /// <summary>A logger context option, from the bar's menu.</summary>
        private void Option(string option)
        {
            Tap("bar: ic_three_stripes");
            Answer(option);
        }

        /// <summary>A double tap on the gauge (its touch effect) offers the gauge's choices.</summary>
        private void TapGauge(string title)
        {
            WaitFor("label: " + title);
            var gauge = Screen.Elements.Take(Screen.Find("label: " + title)).ToList().FindLastIndex(e => e.StartsWith("touch:")) + 1;
            Screen.Tap(gauge);
            Screen.Tap(gauge);
        }

        /// <summary>
        /// Connects the car (the free-logger role gives the logger licence), opens the logger from the car page (the
        /// first time, its template comes with a sync) and starts it.
        /// </summary>
        private void StartLogger()
        {
            _app.Register();
            _app.Server.Shop.AddRole(AppSession.Email, "FreeLogger");
            _app.Connect(_car);
            Tap("button: Logger");
            Answer("OK");
            Assert.True(_app.Shows("SyncPage"), Screen.Render());
            Tap("button: Submit");
            Answer("OK");
            Assert.True(_app.Shows("MyCarPage"), Screen.Render());
            Tap("button: Logger");
            Start();
        }

        private void Start(string gauge = "Engine Speed")
        {
            Assert.True(_app.Shows("LoggerPage"), Screen.Render());
            Tap("button: Start measurements");
            WaitFor("label: " + gauge);
        }

        [Fact]
        public void Live_logger_shows_the_cars_values_on_gauges_until_left()
        {
            _car.Car.EngineRpm = 2500;
            StartLogger();
            WaitFor("label: 2500");
            WaitFor("label: 1/min");
            _car.Car.EngineRpm = 3100;
            WaitFor("label: 3100");

            Screen.Back();
            Assert.True(_app.Shows("FlashCarStepsManagerPage"), Screen.Render());
            Tap("button: Logger");
            Assert.True(_app.Shows("LoggerPage"), Screen.Render());
            WaitFor("button: Start measurements");
        }

        [Fact]
        public void Parameters_units_display_and_gauge_choices_are_kept_for_the_next_session()
        {
            Ram[0x10] = 130;    // 90 °C
            Ram[0x11] = 150;    // 1.50 bar
            StartLogger();
            Option("Logger parameters");
            Tap("item: Boost Pressure", 2);
            Tap("button: Save");
            Option("Logger units");
            Type("picker: Select unit: bar", "psi");
            Tap("button: Save");
            Option("Logger display");
            Tap("item: Coolant Temperature", 4);
            WaitFor("button: Hidden");
            Tap("button: Save");
            Assert.True(_app.Shows("LoggerPage"), Screen.Render());
            TapGauge("Boost Pressu");
            Answer("Gauge item edit");
            Type("picker: : Circular gauge", "Rectangle gauge");
            Tap("button: Submit");
            Assert.True(_app.Shows("LoggerPage"), Screen.Render());
            TapGauge("Engine Speed");
            Answer("Change gauge");
            Assert.True(_app.Shows("LoggerReplaceGaugeItemPage"), Screen.Render());
            Tap("button: Submit");
            WaitFor("label: Coolant Temp");

            // The next session: the app started again, the car connected again.
            _app.Start();
            Assert.True(_app.Shows("CableNotConnectedPage"), Screen.Render());
            Tap("button: Connect");
            Assert.True(Screen.WaitFor(s =>
            {
                if (s.Contains("[dialog]  This car's engine code is not known yet"))
                    Screen.Answer("OK");
                return s.StartsWith("== MyCarPage") && !s.Contains("[dialog]");
            }, TimeSpan.FromSeconds(30)), Screen.Render());
            Tap("button: Logger");
            Start("Boost Pressure");
            Assert.True(Screen.WaitFor(s => s.Contains("label: 21.8\n") && s.Contains("label: [ psi ]") && s.Contains("label: 90\n")
                && s.Contains("label: Coolant Temp") && !s.Contains("Engine Speed")), Screen.Render());
        }

        [Fact]
        public void Parameters_unchecked_after_defaults_leave_nothing_to_remove()
        {
            StartLogger();
            Option("Logger parameters");
            Tap("button: Defaults");
            Tap("item: Coolant Temperature", 2);
            Tap("item: Engine Speed", 2);
            WaitFor("button: Remove all (disabled)");
        }

        [Fact]
        public void An_alert_sounds_when_its_value_crosses_the_bound()
        {
            StartLogger();
            Option("Logger alerts");
            Assert.True(_app.Shows("LoggerAlertsPage"), Screen.Render());
            Option("Logger alert item");
            Type("slider:", "80");
            Type("entry: Name of the alert", "Hot");
            Tap("button: Submit");
            WaitFor("item: Hot");
            WaitFor("button: Above");
            Tap("button: Save");
            Assert.True(_app.Shows("LoggerPage"), Screen.Render());
            Assert.False(Screen.WaitFor(s => s.Contains("(sound:"), TimeSpan.FromSeconds(1)), Screen.Render());

            Ram[0x10] = 130;    // 90 °C
            WaitFor("(sound: notification_alert.wav)");
        }

        [Fact]
        public void Log_to_file_writes_the_csv_and_the_log_files_are_renamed_shared_exported_and_deleted()
        {
            _car.Car.EngineRpm = 2500;
            StartLogger();
            Tap("button: Start");
            WaitFor("button: Stop");
            Ram[0x10] = 39;     // -1 °C, logged once shown
            WaitFor("label: -1\n");
            Tap("button: Stop");
            Tap("button: Logs");
            WaitFor("_None___CS0_SM0.csv");
            var csv = Directory.GetFiles(Path.Combine(_app.Data, "files", "logger", _car.Car.Vin)).Single();
            var lines = File.ReadAllLines(csv);
            Assert.True(lines.Length > 1 && lines[0].StartsWith("Time [ms], DeltaTime [ms], Sample Number,\"Coolant Temperature [°C]\",\"Engine Speed [1/min]\",")
                && lines[1].StartsWith("0,0,1,") && lines.Last().EndsWith(",-1,2500"), string.Join("\n", lines));

            Tap("checkbox: [ ]");
            Tap("button: Logger file");
            Answer("Rename");
            Answer("Rename ok", "track.csv");
            Answer("Yes");
            WaitFor("label: track.csv");

            foreach (var (target, link) in new[] { ("Share DortaVan logs cloud", "https://logs.vendor.example/log/"), ("Share spoolstreet", _app.Server.Url + "graphs/") })
            {
                Tap("image: socialsmall.png", -1);
                Answer(target);
                WaitFor("(copied to clipboard: " + link);
                Answer("No");
            }
            Tap("image: socialsmall.png", -1);
            Answer("Share file");
            WaitFor("track.csv)");

            Tap("button: Delete");
            Answer("Yes");
            WaitFor("The file is deleted.");
            Screen.Answer("OK");
            Assert.True(Screen.WaitFor(s => !s.Contains("track.csv")), Screen.Render());
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(csv)));
        }
    }
}
