using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using AndroidHost;
using BackendServer;
using SimulatorHost = CarSimulator.SimulatorHost;
using DortaVan.Bootstrap;
using DortaVan.Droid;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    /// <summary>
    /// The program as the host starts it (MainActivity -> App), with the backend stand-in in-process and a data folder of
    /// its own; the job tests drive it through the host's screen model.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string Email = "ada@test.example";
        public const string Password = "secret";

        private readonly string _tempFolder = Environment.GetEnvironmentVariable("TMPDIR");

        public BackendServerHost Server { get; } = BackendServerHost.Start(0);
        public string Data { get; } = Path.Combine(Path.GetTempPath(), "dortavan-app-" + Guid.NewGuid().ToString("N"));

        /// <summary>The car's ENET address (host[:tcpPort[:udpPort]]); loopback unless a test points it at the car stand-in.</summary>
        public string Enet { get; set; } = "127.0.0.1";

        public HostScreen Screen { get; private set; }

        private readonly ConcurrentQueue<object> _startupCloses = new ConcurrentQueue<object>();

        public AppSession() => MessagingCenter.Subscribe<object>(this, MessagingCenterIdentifiers.PendingPageCloseNavigation, sender =>
        {
            if (sender is ApplicationBootstrapService)
                _startupCloses.Enqueue(sender);
        });

        /// <summary>
        /// Starts the app, its settings pointed at the backend stand-in and the car at <see cref="Enet"/>. The start-up work
        /// (booting and initialization) closes its pending page when both are done: this waits for it, as a user does.
        /// </summary>
        public HostScreen Start()
        {
            StopApp();
            _startupCloses.Clear();
            Android.App.Application.DataDirectory = Data;
            foreach (var (option, key) in Program.Settings)
                Preferences.Set(key, option == "--enet" ? Enet : Server.Url);
            Screen = AndroidRuntime.Start(Data, () => new DortaVanApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer),
                () => new MainActivity());
            Assert.True(Screen.WaitFor(_ => !_startupCloses.IsEmpty, TimeSpan.FromSeconds(30)), Screen.Render());
            return Screen;
        }

        /// <summary>
        /// Signs in with dev mode on and the ENET address at the car stand-in, connects the car and waits for its page
        /// (a first connect warns that the engine code is not known yet).
        /// </summary>
        public void Connect(SimulatorHost car)
        {
            Enet = $"127.0.0.1:{car.TcpPort}:{car.UdpPort}";
            Android.App.Application.DataDirectory = Data;
            Preferences.Set("dev_mode", true);
            Start();
            Assert.True(Shows("LoginPage"), Screen.Render());
            SignIn();
            Assert.True(Shows("CableNotConnectedPage"), Screen.Render());
            Tap("button: Connect");
            WaitFor("[dialog]  This car's engine code is not known yet", 30);
            Screen.Answer("OK");
            Assert.True(Shows("MyCarPage"), Screen.Render());
        }

        /// <summary>Waits for the page; the review prompt the app shows at random is answered "later".</summary>
        public bool Shows(string page, int seconds = 20) => Screen.WaitFor(s =>
        {
            if (s.Contains("[dialog] Review the app"))
                Screen.Answer("Remind me later");
            return s.StartsWith("== " + page) && !s.Contains("[dialog]");
        }, TimeSpan.FromSeconds(seconds));

        /// <summary>The number of the element whose text starts so (the screen rendered first); the test fails without one.</summary>
        public int Find(string text)
        {
            Screen.Render();
            var n = Screen.Find(text);
            Assert.True(n > 0, $"'{text}' not on screen:\n{Screen.Render()}");
            return n;
        }

        public void Tap(string text) => Screen.Tap(Find(text));

        public void WaitFor(string text, int seconds = 20) =>
            Assert.True(Screen.WaitFor(s => s.Contains(text), TimeSpan.FromSeconds(seconds)), Screen.Render());

        /// <summary>Waits for the page, answering the given notices with OK on the way.</summary>
        public void Through(string page, params string[] notices) =>
            Assert.True(Screen.WaitFor(s =>
            {
                if (Array.Exists(notices, n => s.Contains("[dialog]  " + n)))
                    Screen.Answer("OK");
                return s.StartsWith("== " + page) && !s.Contains("[dialog]");
            }, TimeSpan.FromSeconds(30)), Screen.Render());

        /// <summary>Registers the test's customer on the shop stand-in.</summary>
        public void Register() => Server.Shop.Register(new RegisterCustomerRequest
        {
            Credentials = new UserCredentials { Email = Email, Password = Convert.ToBase64String(Encoding.UTF8.GetBytes(Password)) }
        });

        /// <summary>Signs in on the login page that a fresh start shows.</summary>
        public void SignIn()
        {
            Screen.Type(Screen.Find("entry: Please enter email"), Email);
            Screen.Type(Screen.Find("entry: Please enter password"), Password);
            Screen.Render();
            Screen.Tap(Screen.Find("button: Login"));
        }

        /// <summary>
        /// Ends the background work of the app last started (on a phone the process ends with the app): its car
        /// connectivity checks and a running logger, which would otherwise reach for the car of a later start.
        /// </summary>
        private void StopApp()
        {
            if (Screen == null)
                return;
            (DependencyResolver.Resolve<ICarConnectivityStatusChecker>() as IDisposable)?.Dispose();
            DependencyResolver.Resolve<ILoggerService>().StopAsync().Wait(TimeSpan.FromSeconds(5));
        }

        public void Dispose()
        {
            StopApp();
            MessagingCenter.Unsubscribe<object>(this, MessagingCenterIdentifiers.PendingPageCloseNavigation);
            Server.Dispose();
            Environment.SetEnvironmentVariable("TMPDIR", _tempFolder);
            try
            {
                Directory.Delete(Data, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
