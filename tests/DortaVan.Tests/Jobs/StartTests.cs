using System;
using System.IO;
using System.Text;
using AndroidHost;
using BackendServer;
using DortaVan.Droid;
using DortaVan.Flasher.Client.Shop.Contract;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    [Collection("App")]
    public class StartTests : IDisposable
    {
        private readonly BackendServerHost _server = BackendServerHost.Start(0);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "dortavan-start-" + Guid.NewGuid().ToString("N"));

        private readonly string _tempFolder = Environment.GetEnvironmentVariable("TMPDIR");

        public void Dispose()
        {
            _server.Dispose();
            Environment.SetEnvironmentVariable("TMPDIR", _tempFolder);
            try
            {
                Directory.Delete(_data, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>Starts the app as the host does, its settings pointed at the backend stand-in and the car at loopback.</summary>
        private HostScreen StartApp()
        {
            Android.App.Application.DataDirectory = _data;
            foreach (var (option, key) in Program.Settings)
                Preferences.Set(key, option == "--enet" ? "127.0.0.1" : _server.Url);
            return AndroidRuntime.Start(_data, () => new DortaVanApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer),
                () => new MainActivity());
        }

        /// <summary>Waits for the page; the review prompt the connect page shows at random is answered "later".</summary>
        private static bool Shows(HostScreen screen, string page) => screen.WaitFor(s =>
        {
            if (s.Contains("[dialog] App review"))
                screen.Answer("Remind me later");
            return s.StartsWith("== " + page) && !s.Contains("[dialog]");
        }, TimeSpan.FromSeconds(20));

        [Fact]
        public void Fresh_start_shows_login_and_a_signed_in_restart_the_connect_page_with_its_side_menu()
        {
            _server.Shop.Register(new RegisterCustomerRequest
            {
                Credentials = new UserCredentials { Email = "ada@test.example", Password = Convert.ToBase64String(Encoding.UTF8.GetBytes("secret")) }
            });

            var screen = StartApp();
            Assert.True(Shows(screen, "LoginPage"), screen.Render());
            screen.Type(screen.Find("entry: Please enter email"), "ada@test.example");
            screen.Type(screen.Find("entry: Please enter password"), "secret");
            screen.Render();
            screen.Tap(screen.Find("button: Login"));
            Assert.True(Shows(screen, "CableNotConnectedPage"), screen.Render());

            var restarted = StartApp();
            Assert.True(Shows(restarted, "CableNotConnectedPage"), restarted.Render());
            restarted.Tap(restarted.Find("bar: ic_menu"));
            Assert.True(restarted.WaitFor(s => s.Contains("-- side menu") && s.Contains("item: Exit")), restarted.Render());
        }
    }
}
