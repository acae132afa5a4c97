using System;
using System.Globalization;
using DortaVan.Flasher.Client.Shop.Contract;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    /// <summary>J2–J6: register, sign in by mail and sign out, sign in by SMS code, forgot password, user page.</summary>
    [Collection("App")]
    public class AccountTests : IDisposable
    {
        private readonly AppSession _app = new AppSession();

        public void Dispose() => _app.Dispose();

        [Theory]
        [InlineData(false, "Succesful")]
        [InlineData(true, "Registration failed: The e-mail address is already registered")]
        public void Register_creates_the_account_on_the_shop_or_lists_the_shops_errors(bool mailTaken, string message)
        {
            if (mailTaken)
                _app.Register();
            var screen = Start();
            screen.Tap(screen.Find("button: Register"));
            Assert.True(_app.Shows("RegisterPage"), screen.Render());
            screen.Type(screen.Find("entry: Please enter first name"), "Ada");
            screen.Type(screen.Find("entry: Please enter last name"), "Lovelace");
            screen.Type(screen.Find("entry: Please enter phone number"), "4917012345");
            screen.Type(screen.Find("entry: Please enter your email"), AppSession.Email);
            Assert.Contains("button: Register (disabled)", screen.Render());
            screen.Type(screen.Find("entry: Please enter password"), AppSession.Password);
            Tap(screen, "button: Register");

            Assert.True(screen.WaitFor(s => s.Contains("[dialog]") && s.Contains(message), TimeSpan.FromSeconds(20)), screen.Render());
            screen.Answer("OK");
            Assert.True(_app.Shows(mailTaken ? "RegisterPage" : "CableNotConnectedPage"), screen.Render());
            Assert.True(_app.Server.Shop.Check(new UserCredentials { Email = AppSession.Email, Password = "c2VjcmV0" }).Valid);
        }

        [Fact]
        public void Mail_sign_in_then_sign_out_from_the_user_page_and_a_restart_asks_to_sign_in_again()
        {
            _app.Register();
            var screen = Start();
            screen.Type(screen.Find("entry: Please enter email"), AppSession.Email);
            Assert.Contains("button: Login (disabled)", screen.Render());
            _app.SignIn();
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());

            OpenUserPage(screen);
            screen.Tap(screen.Find("bar: ic_three_stripes"));
            Assert.True(screen.WaitFor(s => s.Contains("[dialog]") && s.Contains("Logout")), screen.Render());
            screen.Answer("Logout");
            Assert.True(_app.Shows("LoginPage"), screen.Render());

            var restarted = _app.Start();
            Assert.True(_app.Shows("LoginPage"), restarted.Render());
        }

        [Theory]
        [InlineData("nobody@test.example", AppSession.Password, "Customer not exist")]
        [InlineData(AppSession.Email, "wrong", "Wrong password")]
        public void Mail_sign_in_is_refused_with_the_shops_reason(string email, string password, string reason)
        {
            _app.Register();
            var screen = Start();
            screen.Type(screen.Find("entry: Please enter email"), email);
            screen.Type(screen.Find("entry: Please enter password"), password);
            Tap(screen, "button: Login");

            Assert.True(screen.WaitFor(s => s.Contains("label: " + reason) && !s.Contains("(busy)")), screen.Render());
            Assert.StartsWith("== LoginPage", screen.Render());
        }

        [Fact]
        public void Sms_sign_in_in_china_retail_mode_sends_a_code_refuses_a_wrong_one_and_signs_in_with_the_sent_one()
        {
            const string phone = "13800138000";
            _app.Server.Shop.Register(new RegisterCustomerRequest
            {
                Phone = phone, Credentials = new UserCredentials { Email = "li@test.example", Password = "c2VjcmV0" }
            });
            // The retail mode follows the UI culture: zh-CN is the China mode, whose login page is the SMS one.
            var culture = CultureInfo.DefaultThreadCurrentUICulture;
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("zh-CN");
            try
            {
                var screen = Start("SmsLoginPage");
                screen.Type(screen.Find("entry: Please enter phone number"), "+86" + phone);
                Assert.Contains("button: Send verification code (disabled)", screen.Render());
                screen.Type(screen.Find("entry: Please enter phone number"), phone);
                Tap(screen, "button: Send verification code");
                Assert.True(screen.WaitFor(s => s.Contains("entry: Please enter verification code") && s.Contains("label: Verification code sent")), screen.Render());

                screen.Type(screen.Find("entry: Please enter verification code"), "0");
                Tap(screen, "button: Login");
                Assert.True(screen.WaitFor(s => s.Contains("label: Invalid verification code") && !s.Contains("(busy)")), screen.Render());

                screen.Type(screen.Find("entry: Please enter verification code"), _app.Server.Shop.GetSmsCode(phone));
                Tap(screen, "button: Login");
                Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
        }

        [Theory]
        [InlineData(AppSession.Email, "Password recovery initialized")]
        [InlineData("nobody@test.example", "Email not found")]
        public void Forgot_password_requests_recovery_on_the_shop_and_refuses_an_unknown_mail(string email, string message)
        {
            _app.Register();
            var screen = Start();
            screen.Type(screen.Find("entry: Please enter email"), email);
            Tap(screen, "tappable: Forgot password");
            Assert.True(_app.Shows("ForgotPasswordPage"), screen.Render());
            Assert.Contains("entry: Please enter your email: " + email, screen.Render());
            screen.Tap(screen.Find("button: Forgot password"));

            Assert.True(screen.WaitFor(s => s.Contains("label: " + message) && !s.Contains("(busy)")), screen.Render());
        }

        [Fact]
        public void User_page_shows_the_mail_the_roles_and_the_products_to_redeem()
        {
            _app.Register();
            _app.Server.Shop.AddRole(AppSession.Email, "Beta Tester");
            _app.Server.Shop.AddOrderItem(AppSession.Email, "STAGE1", "Stage 1", 2);
            var screen = Start();
            _app.SignIn();
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());

            OpenUserPage(screen);
            var page = screen.Render();
            Assert.Contains("label: " + AppSession.Email, page);
            Assert.Contains("item: Beta Tester", page);
            Assert.Matches(@"item: Stage 1\s+\[\d+\] label: Stage 1\s+\[\d+\] label: 2", page);
        }

        private AndroidHost.HostScreen Start(string page = "LoginPage")
        {
            var screen = _app.Start();
            Assert.True(_app.Shows(page), screen.Render());
            return screen;
        }

        private static void Tap(AndroidHost.HostScreen screen, string element)
        {
            screen.Render();
            screen.Tap(screen.Find(element));
        }

        private void OpenUserPage(AndroidHost.HostScreen screen)
        {
            screen.Tap(screen.Find("bar: ic_menu"));
            Assert.True(screen.WaitFor(s => s.Contains("item: User")), screen.Render());
            screen.Tap(screen.Find("item: User"));
            Assert.True(_app.Shows("UserPage"), screen.Render());
        }
    }
}
