using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Localization.Resources;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    /// <summary>J23 settings, J24 feedback, J25 about and dev mode, and the side menu's other entries.</summary>
    [Collection("App")]
    public class SettingsTests : IDisposable
    {
        private static readonly UserCredentials Credentials = new UserCredentials
        {
            Email = AppSession.Email, Password = Convert.ToBase64String(Encoding.UTF8.GetBytes(AppSession.Password))
        };

        private readonly AppSession _app = new AppSession();

        public void Dispose() => _app.Dispose();

        [Fact]
        public void Settings_save_the_network_preference_to_the_user_and_an_exporter_api_key_once_it_is_filled()
        {
            // The page shows the network preference on Android only when the user's stored configuration enables it.
            SignedIn(new CustomerAttribute { Key = "NetworkPreferenceConfiguration", Value = "{\"Enabled\":true}" });
            var screen = Open("Settings", "SettingsPage");
            screen.Type(screen.Find("picker: : ENET adapter"), "2");
            screen.Render();
            screen.Type(screen.Find("picker: : Wi-Fi first"), "2");
            screen.Render();
            screen.Type(Last(screen, "picker: "), "1");
            screen.Render();
            screen.Type(Last(screen, "entry: xyz"), "SPOOL-KEY");
            screen.Render();
            // A user-authenticated exporter without a key (the logs cloud allows no other) refuses the whole submit.
            screen.Tap(screen.Find("button: Submit"));
            Assert.True(screen.WaitFor(s => s.Contains("Please enter the API key.")), screen.Render());
            screen.Answer("OK");
            screen.Type(screen.Find("entry: xyz"), "CLOUD-KEY");
            screen.Render();
            screen.Tap(screen.Find("button: Submit"));
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());

            screen = _app.Start();
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());
            Open("Settings", "SettingsPage");
            var page = screen.Render();
            Assert.Contains("entry: xyz...: CLOUD-KEY", page);
            Assert.Contains("entry: xyz...: SPOOL-KEY", page);
            Assert.Contains("picker: : ENET adapter over Ethernet of", page);
            Assert.Contains("picker: : Mobile data first of", page);
            Assert.Contains("\"EnetPreference\":1,\"InternetPreference\":1,\"Enabled\":true",
                _app.Server.Shop.Check(Credentials).Attributes.Single(a => a.Key == "NetworkPreferenceConfiguration").Value);
        }

        [Fact]
        public void Settings_saving_only_exporter_api_keys_leaves_the_network_preference_unstored()
        {
            SignedIn();
            var screen = Open("Settings", "SettingsPage");
            screen.Type(screen.Find("entry: xyz"), "CLOUD-KEY");
            screen.Render();
            screen.Type(Last(screen, "entry: xyz"), "SPOOL-KEY");
            screen.Render();
            screen.Tap(screen.Find("button: Submit"));
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());

            // The user's attributes reach the shop with the next start's sync.
            screen = _app.Start();
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());
            Assert.DoesNotContain(_app.Server.Shop.Check(Credentials).Attributes, a => a.Key == "NetworkPreferenceConfiguration");
        }

        [Fact]
        public void Feedback_reaches_the_backend_and_is_not_sent_without_a_message()
        {
            SignedIn();
            var screen = Open("Feedback", "FeedbackPage");
            screen.Type(screen.Find("entry: Please enter subject"), "Gauges");
            screen.Render();
            screen.Tap(screen.Find("button: Submit (disabled)"));
            screen.Type(screen.Find("editor: Please enter message"), "The boost gauge lags");
            screen.Render();
            screen.Tap(screen.Find("button: Submit"));

            Assert.True(screen.WaitFor(s => s.Contains("[dialog]  Send feedback success")), screen.Render());
            var feedback = Assert.Single(_app.Server.State.Feedback);
            Assert.Equal("The boost gauge lags", feedback.Message);
            Assert.Equal(("Gauges", AppSession.Email), (feedback.Fields["User-Subject"], feedback.Fields["User-Email"]));
        }

        [Fact]
        public void About_shows_the_versions_opens_its_links_and_in_dev_mode_overrides_the_enet_address()
        {
            SignedIn();
            var screen = Open("About", "AboutPage");
            var page = screen.Render();
            Assert.Contains("label: 1.0.0 (1)", page);
            Assert.DoesNotContain("Override ENET IP", page);
            screen.Tap(screen.Find("tappable: https://dortavan.com"));
            Assert.True(screen.WaitFor(s => s.Contains("(open https://dortavan.com/)")), screen.Render());

            screen.Tap(screen.Find("tappable: "));
            Assert.True(screen.WaitFor(s => s.Contains("button: Override ENET IP")), screen.Render());
            // A refusal (host not an IP address, a port outside 1-65535) leaves the address stored before it.
            var (ok, invalid) = (AppResources.About_OverrideEnetIp_Ok, AppResources.About_OverrideEnetIp_InvalidIp);
            foreach (var (address, answer) in new[]
                     {
                         ("127.0.0.1:7801:7811", ok), ("127.0.0.1:x", invalid), ("not-an-ip", invalid), ("127.0.0.1:99999:7011", invalid),
                         ("127.0.0.1:7801:0", invalid),
                     })
            {
                screen.Tap(screen.Find("button: Override ENET IP"));
                Assert.True(screen.WaitFor(s => s.Contains("(answer with text)")), screen.Render());
                screen.Answer("OK", address);
                Assert.True(screen.WaitFor(s => s.Contains("[dialog]  " + answer)), screen.Render());
                screen.Answer("OK");
            }
            Assert.Equal(("127.0.0.1:7801:7811", true), (Preferences.Get("dev_mode_enet_ip", null), Preferences.Get("dev_mode", false)));
            screen.Tap(screen.Find("button: Read partial ECU"));
            Assert.True(screen.WaitFor(s => s.Contains("[dialog]  " + AppResources.Message_Activate_BuyLicenseFirst)), screen.Render());
        }

        [Fact]
        public void Side_menu_opens_dealers_tuners_and_support_through_the_host_and_exit_closes_the_app()
        {
            SignedIn();
            var screen = _app.Screen;
            foreach (var (entry, shown) in new[]
                     {
                         ("Dealers", "(open https://www.tuning-shop.example/dealer-locator/)"),
                         ("Custom tuners", "(open https://wiki.example/spaces/TUNING/pages/609943553/Custom+Tuners+list)"),
                         ("Support", "(open https://docs.example/wiki/spaces/DOCS/overview?homepageId=393218)"),
                         ("Exit", "(app closed)"),
                     })
            {
                Menu(entry);
                Assert.True(screen.WaitFor(s => s.Contains(shown)), entry + ": " + screen.Render());
            }
        }

        /// <summary>The last element of the kind: the Spoolstreet row follows the logs cloud's.</summary>
        private static int Last(AndroidHost.HostScreen screen, string kind) =>
            screen.Elements.Select((e, i) => (e, i)).Last(x => x.e.StartsWith(kind)).i + 1;

        private void SignedIn(params CustomerAttribute[] attributes)
        {
            _app.Register();
            _app.Server.Shop.RegisterAttributes(new RegisterCustomerAttributesRequest
            {
                Context = new RequestContextDto { Credentials = Credentials }, Attributes = new List<CustomerAttribute>(attributes)
            });
            var screen = _app.Start();
            Assert.True(_app.Shows("LoginPage"), screen.Render());
            _app.SignIn();
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());
        }

        private void Menu(string entry)
        {
            var screen = _app.Screen;
            if (!screen.Render().Contains("-- side menu"))
                screen.Tap(screen.Find("bar: ic_menu"));
            Assert.True(screen.WaitFor(s => s.Contains("-- side menu")), screen.Render());
            screen.Tap(screen.Find("item: " + entry));
        }

        private AndroidHost.HostScreen Open(string entry, string page)
        {
            Menu(entry);
            Assert.True(_app.Shows(page), _app.Screen.Render());
            return _app.Screen;
        }
    }
}
