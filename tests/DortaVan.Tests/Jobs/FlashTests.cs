using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using CarSimulator;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.FlashCarAllowance;
using DortaVan.Flasher.Services.Models;
using DortaVan.Helpers;
using Car = CarSimulator.Car;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    /// <summary>J12–J14: redeem a bought stage, flash a stage with options, stock / backup / custom map (car stand-in on loopback).</summary>
    [Collection("App")]
    public class FlashTests : IDisposable
    {
        private readonly AppSession _app = new AppSession();
        private readonly SimulatorHost _car = new SimulatorHost(Car.Create("single")).Start(0, 0);
        public void Dispose()
        {
            _app.Dispose();
            _car.Dispose();
        }

        private HostScreen Screen => _app.Screen;

        /// <summary>Signs in, connects the simulated car, fetches its info (maps, app files) and opens the flash hub.</summary>
        private void OpenFlashHub()
        {
            _app.Connect(_car);
            _app.Tap("button: Check support");
            _app.WaitFor("[dialog] Supported This car is supported.");
            Screen.Answer("OK");
            _app.Tap("button: Flash");
            _app.Through("FlashCarStepsManagerPage", "Custom code update available");
        }

        private void OpenProduct(string name)
        {
            Screen.Render();
            var item = Screen.Find("item: " + name);
            Screen.Tap(Screen.Elements.Select((text, i) => (text, i)).First(e => e.i >= item && e.text.StartsWith("button:")).i + 1);
            _app.Through("BuyFlashStagePage");
        }

        private void Redeem(string name)
        {
            OpenProduct(name);
            _app.Tap("button: Redeem");
            _app.WaitFor("[dialog]  Confirmation");
            Screen.Answer("OK");
            _app.WaitFor("[dialog]  Completed", 30);
            Screen.Answer("OK");
            _app.Through("FlashCarStepsManagerPage");
        }

        /// <summary>Confirms the warnings and waits for the flash's result page; back to the car page, then the hub again.</summary>
        private void StartFlashing()
        {
            _app.Through("FlashingCarWarningInfoPage");
            _app.Tap("button: Start");
            Assert.True(Screen.WaitFor(s => s.StartsWith("== ProcessCompletedPage") || s.Contains("[dialog]"), TimeSpan.FromSeconds(60)), Screen.Render());
            Assert.True(Screen.Render().Contains("label: Success"), Screen.Render());
            _app.Tap("button: Back to my car");
            _app.Through("MyCarPage", "Custom code update available");
            _app.Tap("button: Flash");
            _app.Through("FlashCarStepsManagerPage", "Custom code update available");
        }

        /// <summary>
        /// With the flasher licence and the given stage purchases bought on the shop: opens the hub, redeems them (the
        /// licence first) and activates the car.
        /// </summary>
        private void OpenActivatedHub(params (string productId, string name)[] stages)
        {
            _app.Register();
            foreach (var (productId, name) in stages)
                _app.Server.Shop.AddOrderItem(AppSession.Email, productId, name);
            _app.Server.Shop.AddOrderItem(AppSession.Email, "license.flash.001", "Flasher");
            OpenFlashHub();
            Redeem("Flasher");
            foreach (var (_, name) in stages)
                Redeem(name);
            _app.Tap("button: Install");
            StartFlashing();
        }

        /// <summary>From the hub: the stage's versions, the version ticked, on to its options page.</summary>
        private void OpenStageOptions(string stage)
        {
            OpenProduct(stage);
            _app.Tap("button: Flash");
            _app.Through("StageVersionsPage", "Custom code update available");
            _app.Tap("radio: ( )");
            _app.Tap("button: Available stage version");
            _app.Through("FlashingCarOptionsPage");
        }

        private byte[] Flash => _car.Car[Car.DmeMaster].Memory.Single(a => a.IsFlash).Data;

        [Fact]
        public async Task J12_redeem_is_refused_without_a_purchase_and_locks_a_bought_stage_to_the_car()
        {
            _app.Register();
            _app.Server.Shop.AddOrderItem(AppSession.Email, "license.stage1.001", "Stage 1");
            OpenFlashHub();

            OpenProduct("Stage 2");
            _app.Tap("button: Redeem");
            _app.WaitFor("[dialog]  Get the flasher licence for this car first.");
            Screen.Answer("OK");
            _app.Tap("bar: ic_back");
            _app.Through("FlashCarStepsManagerPage");
            Redeem("Stage 1");

            var car = await DependencyResolver.Resolve<IDCANService>().GetConnectedCar();
            var items = await DependencyResolver.Resolve<IFlashCarAllowanceService>().GetFlashAllowanceItems(car);
            Assert.Equal((true, false), (items.Single(i => i.Stage == StageType.Stage1).IsBought, items.Single(i => i.Stage == StageType.Stage2).IsBought));
            Assert.Equal("license.stage1.001", Assert.Single(_app.Server.State.Locks(car.Fingerprint)).ProductId);
        }

        [Fact]
        public async Task J13_stage_1_with_a_user_dtc_removed_and_torque_by_gear_set_on_its_own_page_is_written_to_the_car_and_kept_in_the_history()
        {
            OpenActivatedHub(("license.stage1.001", "Stage 1"));

            OpenStageOptions("Stage 1");
            Screen.Tap(Screen.Find("label: Remove user DTC codes") - 1);
            _app.Tap("button: …");
            _app.Through("UserDtcRemovalListPage");
            Screen.Tap(Screen.Find("label: 0x00120308 Catalyst efficiency") + 1);
            _app.Tap("button: Submit");
            _app.WaitFor("[dialog]  Remove these DTCs: 0x00120308?");
            Screen.Answer("1");
            _app.Through("FlashingCarOptionsPage");
            Screen.Tap(Screen.Find("label: Torque by gear") - 1);
            Screen.Render();
            Screen.Tap(Screen.Find("label: Torque by gear") + 1);
            _app.Through("FlashingCarOptionsItemPage");
            Screen.Type(Screen.Elements.Select((text, i) => (text, i)).Where(e => e.text.StartsWith("entry:")).ElementAt(1).i + 1, "450"); // gears 0-9 in order
            _app.Tap("bar: ic_back");
            _app.Through("FlashingCarOptionsPage");
            _app.Tap("button: Custom options flash");
            StartFlashing();

            // Stage 1's changeset over the stock map, the user's DTC (and the general one) removed, the checksum corrected.
            var stock = _app.Server.State.Catalogue.Read("S58_stock.bin");
            Assert.Equal(Enumerable.Range(0xA0, 16).Select(b => (byte)b), Flash.Skip(0x100000).Take(16));
            Assert.Equal(new byte[] { 0, 0 }, Flash.Skip(0x200000).Take(2));
            // Torque by gear set on the option's own page: gear 1 at 450 Nm, the others at their default (clamped to 3000 Nm), 0.1 Nm little-endian.
            Assert.Equal(new byte[] { 0x30, 0x75, 0x94, 0x11 }, Flash.Skip(0x300000).Take(4));
            Assert.Equal(stock.Skip(0x100010).Take(0x1000), Flash.Skip(0x100010).Take(0x1000));
            var car = await DependencyResolver.Resolve<IDCANService>().GetConnectedCar();
            var item = (await DependencyResolver.Resolve<IFlashHistoryService>().GetFlashHistory(car.Fingerprint)).Single(i => i.StageType == StageType.Stage1);
            Assert.Equal((true, 31), (item.Success, item.ChangesetId));
            Assert.Contains("0x00120308", item.CustomOptions);
        }

        [Fact]
        public async Task J13_stages_2_and_2_5_take_the_stage_2_licence_and_write_their_own_changesets()
        {
            OpenActivatedHub(("license.stage2.001", "Stage 2"));

            foreach (var (stage, value) in new[] { ("Stage 2.5", 0xC0), ("Stage 2", 0xB0) })
            {
                OpenStageOptions(stage);
                _app.Tap("button: Custom options flash");
                StartFlashing();
                Assert.Equal(value, Flash[0x100000]);
            }
            var car = await DependencyResolver.Resolve<IDCANService>().GetConnectedCar();
            var history = await DependencyResolver.Resolve<IFlashHistoryService>().GetFlashHistory(car.Fingerprint);
            Assert.Equal(new int?[] { 32, 33 }, history.Where(i => i.Success && i.ChangesetId != null).Select(i => i.ChangesetId).OrderBy(i => i));
        }

        [Fact]
        public void J13_a_version_number_ticked_in_an_expanded_group_still_opens_the_options_once_the_group_is_collapsed()
        {
            // The catalogue's OTS patch (on the B58's stage 1) also on the simulated S58's stage 1.
            var catalogue = _app.Server.State.Catalogue.Cars;
            catalogue.Single(c => c.EngineCode == "S58").Changesets.Single(c => c.Id == 31).Patches
                .Add(catalogue.Single(c => c.EngineCode == "B58").Changesets.Single(c => c.Id == 11).Patches.Single());
            OpenActivatedHub(("license.stage1.001", "Stage 1"));

            OpenProduct("Stage 1");
            _app.Tap("button: Flash");
            _app.Through("StageVersionsPage", "Custom code update available");
            _app.Tap("tappable: STAGE 1");
            _app.WaitFor("label: OTS patch - 2024-02-01");
            _app.Tap("radio: ( )");
            _app.Tap("tappable: STAGE 1");
            _app.WaitFor("label: Show more");
            _app.Tap("button: Available stage version");
            _app.Through("FlashingCarOptionsPage");
        }

        [Fact]
        public void J14_stock_flash_keeping_the_ecu_unlocked_writes_the_stock_map()
        {
            OpenActivatedHub();
            Array.Fill(Flash, (byte)0xFF);

            OpenProduct("Stock");
            _app.Tap("button: Flash");
            _app.WaitFor("[dialog] Choose the stock software");
            Screen.Answer("Keep the ECU unlocked");
            _app.WaitFor("[dialog]  Selected: Keep the ECU unlocked");
            Screen.Answer("OK");
            StartFlashing();

            var stock = _app.Server.State.Catalogue.Read("S58_stock.bin");
            Assert.Equal(stock.Take(stock.Length - 4), Flash.Take(stock.Length - 4));
        }

        [Fact]
        public async Task J14_custom_map_picked_from_a_file_is_written_and_restore_backup_brings_back_the_stock_map_and_coding()
        {
            var stock = _app.Server.State.Catalogue.Read("S58_stock.bin");
            var map = stock.ToArray();
            map[0x100000] = 0x42;
            var path = Path.Combine(_app.Data, "my-map.bin");
            Directory.CreateDirectory(_app.Data);
            File.WriteAllBytes(path, map);
            OpenActivatedHub();

            OpenProduct("Custom map");
            _app.Tap("button: Flash");
            _app.Through("CustomMapFilesPage");
            _app.Tap("button: Upload");
            _app.WaitFor("[file picker]");
            Screen.Answer(path);
            _app.WaitFor("label: my-map.bin");
            Screen.Tap(Screen.Find("label: my-map.bin") - 1);
            _app.Tap("button: Custom options flash");
            _app.Through("FlashingCarOptionsPage");
            _app.Tap("button: Custom options flash");
            StartFlashing();

            Assert.Equal(map.Skip(0x100000).Take(0x1000), Flash.Skip(0x100000).Take(0x1000));
            var car = await DependencyResolver.Resolve<IDCANService>().GetConnectedCar();
            var item = (await DependencyResolver.Resolve<IFlashHistoryService>().GetFlashHistory(car.Fingerprint)).Single(i => i.StageType == StageType.Custom);
            Assert.Equal((true, "my-map.bin"), (item.Success, item.VersionName));

            // The coding read before the first flash is written back with the stock map.
            var coding = _car.Car[Car.DmeMaster].Identifiers[0x3000].ToArray();
            _car.Car[Car.DmeMaster].Identifiers[0x3000] = new byte[coding.Length];
            _app.Tap("button: Diagnostics");
            _app.Through("DiagnosticsPage");
            _app.Tap("button: Restore backup");
            StartFlashing();
            Assert.Equal(stock.Take(stock.Length - 4), Flash.Take(stock.Length - 4));
            Assert.Equal(coding, _car.Car[Car.DmeMaster].Identifiers[0x3000]);
        }
    }
}
