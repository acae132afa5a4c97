using System;
using System.IO;
using System.Text;
using AndroidHost;
using BackendServer;
using DortaVan.Droid;
using DortaVan.Flasher.Client.Shop.Contract;
using Xamarin.Essentials;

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

        /// <summary>Starts the app, its settings pointed at the backend stand-in and the car at <see cref="Enet"/>.</summary>
        public HostScreen Start()
        {
            Android.App.Application.DataDirectory = Data;
            foreach (var (option, key) in Program.Settings)
                Preferences.Set(key, option == "--enet" ? Enet : Server.Url);
            return Screen = AndroidRuntime.Start(Data, () => new DortaVanApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer),
                () => new MainActivity());
        }

        /// <summary>Waits for the page; the review prompt the app shows at random is answered "later".</summary>
        public bool Shows(string page, int seconds = 20) => Screen.WaitFor(s =>
        {
            if (s.Contains("[dialog] App review"))
                Screen.Answer("Remind me later");
            return s.StartsWith("== " + page) && !s.Contains("[dialog]");
        }, TimeSpan.FromSeconds(seconds));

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

        public void Dispose()
        {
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
