using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AndroidHost;
using CarSimulator;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.AppFiles;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Helpers;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    /// <summary>J7–J11: connect a car, my cars, car page and details, sync, flash history (car stand-in on loopback).</summary>
    [Collection("App")]
    public class CarTests : IDisposable
    {
        private const string Vin = "WBS8M9C59J5K12345";
        private readonly AppSession _app = new AppSession();
        private SimulatorHost _car;
        public void Dispose()
        {
            _app.Dispose();
            _car?.Dispose();
        }

        private HostScreen Screen => _app.Screen;

        /// <summary>Signs in with dev mode on and the ENET address at the given ports, then taps Connect.</summary>
        private HostScreen StartAndConnect(int tcpPort, int udpPort)
        {
            _app.Enet = $"127.0.0.1:{tcpPort}:{udpPort}";
            _app.Register();
            Android.App.Application.DataDirectory = _app.Data;
            Preferences.Set("dev_mode", true);
            var screen = _app.Start();
            Assert.True(_app.Shows("LoginPage"), screen.Render());
            _app.SignIn();
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());
            screen.Tap(screen.Find("button: Connect"));
            return screen;
        }

        /// <summary>Connects the simulated car; a first connect warns that the engine code is not known yet.</summary>
        private HostScreen Connect(bool deadBackend = false)
        {
            _car = new SimulatorHost(Car.Create("single")).Start(0, 0);
            _app.Register();
            _app.Connect(_car);
            if (deadBackend)
                Preferences.Set("backend_url", "http://127.0.0.1:" + FreePort() + "/");
            return Screen;
        }

        /// <summary>A loopback port nothing listens on (TCP nor UDP).</summary>
        private static int FreePort()
        {
            using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)socket.LocalEndPoint).Port;
        }

        /// <summary>Fetches the car's info from the backend (Check support), then opens it again from My cars.</summary>
        private void CheckSupportAndReopen()
        {
            _app.Tap("button: Check support");
            _app.WaitFor("[dialog] Supported This car is supported.");
            Screen.Answer("OK");
            OpenFromMyCars();
        }

        private void OpenFromMyCars()
        {
            _app.Tap("bar: ic_menu");
            _app.Tap("item: My cars");
            Assert.True(_app.Shows("MyCarsPage"), Screen.Render());
            _app.Tap("item: " + Vin);
            _app.WaitFor("[dialog] Choose an action");
            Screen.Answer("View car");
            Assert.True(_app.Shows("MyCarPage"), Screen.Render());
        }

        private void ContextOption(string option)
        {
            _app.Tap("bar: ic_three_stripes");
            _app.WaitFor(option);
            Screen.Answer(option);
        }

        private void Sync()
        {
            ContextOption("Go to sync page");
            Assert.True(_app.Shows("SyncPage"), Screen.Render());
            _app.Tap("button: Submit");
        }

        /// <summary>After a restart the stored car connects again with what the backend told of it (the page offers Flash).</summary>
        [Fact]
        public async Task J7_connect_reads_the_car_stores_it_and_shows_its_page()
        {
            var screen = Connect();
            Assert.Contains("label: " + Vin, screen.Render());
            CheckSupportAndReopen();

            screen = _app.Start();
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());
            _app.Tap("button: Connect");

            Assert.True(_app.Shows("MyCarPage"), screen.Render());
            _app.WaitFor("button: Flash");
            var car = await DependencyResolver.Resolve<ICarsService>().GetLastConnectedCar();
            Assert.Equal((Vin, "8471012563", _car.TcpPort, true), (car.VIN, car.EcuMaster.SerialNo, car.ConnectionPort, car.Supported));
        }

        [Fact]
        public async Task J7_connect_refuses_a_china_car_with_its_reason()
        {
            var car = Car.Create("single");
            var dme = car[Car.DmeMaster];
            var svk = dme.Identifiers[0xF101].Concat(new byte[] { 0x0D, 0, 0, 0x5C, 0x65, 1, 0, 0 }).ToArray();
            svk[3]++;
            dme.Identifiers[0xF101] = svk;
            _car = new SimulatorHost(car).Start(0, 0);
            _car.Dispatcher.Routines[0x0205] = (m, options) => Encoding.ASCII.GetBytes(options[0] == 0x0D ? "SWFK_G30-CHN" : "CCv7.1_8652731AB");
            StartAndConnect(_car.TcpPort, _car.UdpPort);

            _app.WaitFor("label: This car's region is not supported.", 30);
            _app.Tap("button: OK");
            Assert.True(_app.Shows("CableNotConnectedPage"), Screen.Render());
            Assert.Empty(await DependencyResolver.Resolve<ICarsService>().GetAll());
        }

        [Fact]
        public void J7_connect_without_a_car_at_the_address_shows_the_error()
        {
            StartAndConnect(FreePort(), FreePort());

            _app.WaitFor("== UserMessagePopup", 60);
            _app.Tap("button: OK");
            Assert.True(_app.Shows("CableNotConnectedPage"), Screen.Render());
        }

        [Fact]
        public async Task J8_my_cars_opens_renames_and_deletes_a_car()
        {
            Connect();

            OpenFromMyCars();
            _app.Tap("bar: ic_menu");
            _app.Tap("item: My cars");
            _app.Tap("item: " + Vin);
            _app.WaitFor("[dialog] Choose an action");
            Screen.Answer("Rename car");
            _app.WaitFor("(answer with text)");
            Screen.Answer("OK", "Daily");
            _app.WaitFor("item: Daily");
            _app.Tap("item: Daily");
            _app.WaitFor("[dialog] Choose an action");
            Screen.Answer("Delete car");
            _app.WaitFor("[dialog]  Delete this car?");
            Screen.Answer("OK");

            Assert.True(Screen.WaitFor(s => !s.Contains("item: ") && !s.Contains("[dialog]")), Screen.Render());
            Assert.Empty(await DependencyResolver.Resolve<ICarsService>().GetAll());
        }

        [Fact]
        public void J9_car_page_details_and_a_picture_chosen_through_the_file_picker_that_is_kept()
        {
            var picture = Path.Combine(_app.Data, "car.png");
            Directory.CreateDirectory(_app.Data);
            File.WriteAllBytes(picture, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAIAAAB7QOjdAAAADUlEQVR4nGP4z8AARAAI/gH/xp559wAAAABJRU5ErkJggg=="));
            Connect();
            CheckSupportAndReopen();

            ContextOption("Go to my car details page");
            Assert.True(_app.Shows("MyCarDetailPage"), Screen.Render());
            var details = Screen.Render();
            Assert.Contains("label: SWFL-00005C64-012.004.002", details);
            Assert.Contains("label: S58", details);
            Assert.Contains("label: 127.0.0.1", details);
            Assert.Contains("label: " + _car.TcpPort, details);
            _app.Tap("bar: ic_back");
            Assert.True(_app.Shows("MyCarPage"), Screen.Render());

            Screen.Tap(_app.Find("image: mycar_1artwork.png") - 1); // the tappable around the picture
            _app.WaitFor("[file picker]");
            Screen.Answer(picture);
            _app.WaitFor("image: Xamarin.Forms.StreamImageSource");
            OpenFromMyCars();
            Assert.Contains("image: Xamarin.Forms.StreamImageSource", Screen.Render());
        }

        [Fact]
        public void J9_a_picture_already_at_the_car_picture_size_is_stored_at_that_size()
        {
            var png = new MemoryStream();
            Android.Graphics.Bitmap.CreateBitmap(512, 384).Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, png);
            png.Position = 0;

            var stored = Android.Graphics.BitmapFactory.DecodeStream(new MemoryStream(new DortaVan.Droid.MediaService().ResizeImage(png, 512, 384)));

            Assert.Equal((512, 384), (stored.Width, stored.Height));
        }

        private void AddBackendFlashHistory(string id)
        {
            var now = DateTime.UtcNow;
            _app.Server.State.AppendHistory(new AppendFlashHistoryRequest
            {
                Fingerprint = DependencyResolver.Resolve<IDCANService>().ConnectedCarFingerprint,
                History = new() { new FlashHistoryItemDto { Id = id, Success = true, StageType = "Stage1", VersionName = "Sport", VersionNumber = "1.0", MapId = 31, StartedAtUtc = now, FinishedAtUtc = now } }
            });
        }

        [Fact]
        public async Task J10_sync_downloads_car_info_maps_custom_code_and_app_files_decrypted_and_the_flash_history()
        {
            Connect();
            CheckSupportAndReopen();
            AddBackendFlashHistory("flash-1");

            Sync();

            _app.WaitFor("[dialog]  Car sync success", 30);
            var car = await DependencyResolver.Resolve<IDCANService>().GetConnectedCar();
            Assert.Equal("flash-1", Assert.Single(await DependencyResolver.Resolve<IFlashHistoryService>().GetFlashHistory(car.Fingerprint)).Id);
            var files = DependencyResolver.Resolve<IFilesService>();
            var catalogue = _app.Server.State.Catalogue;
            Assert.Equal("S58", car.EngineCode);
            Assert.Equal(catalogue.Read("S58_stock.bin"), await files.GetData(car.Fingerprint, car.StockMap));
            Assert.Equal(catalogue.Read("S58_stage1.bin"), await files.GetData(car.Fingerprint, car.Changesets.GetChangeset(31)));
            Assert.Equal(catalogue.Read("S58_customcode.bin"), await files.GetData(car.VIN, car.Fingerprint, car.CustomCodeChangesets.Single()));
            var dtcList = await DependencyResolver.Resolve<IEnumerable<IAppFileProvider>>()
                .Single(x => x.AppFileType == AppFileType.DtcLocators).GetAsync();
            Assert.Equal(catalogue.Read("DTC Code Address List.json"), ((MemoryStream)dtcList).ToArray());
        }

        [Fact]
        public void J10_check_support_with_the_backend_unreachable_says_so()
        {
            Connect(deadBackend: true);

            _app.Tap("button: Check support");

            _app.WaitFor("[dialog]  Could not check whether this car is supported.");
        }

        [Fact]
        public void J11_flash_history_from_the_backend_lists_and_shows_an_item()
        {
            Connect();
            AddBackendFlashHistory("flash-1");
            CheckSupportAndReopen();

            ContextOption("Go to flash history page");
            Assert.True(_app.Shows("FlashingHistoryPage"), Screen.Render());
            _app.WaitFor("Sport v1.0");
            Screen.Tap(_app.Find("image: iconexit.png") - 1);

            Assert.True(_app.Shows("FlashingHistoryDetailPage"), Screen.Render());
            Assert.Contains("label: flash-1", Screen.Render());
        }
    }
}
