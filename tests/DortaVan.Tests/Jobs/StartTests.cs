using System;
using Xunit;

namespace DortaVan.Tests.Jobs
{
    [Collection("App")]
    public class StartTests : IDisposable
    {
        private readonly AppSession _app = new AppSession();

        public void Dispose() => _app.Dispose();

        [Fact]
        public void Fresh_start_shows_login_and_a_signed_in_restart_the_connect_page_with_its_side_menu()
        {
            _app.Register();
            var screen = _app.Start();
            Assert.True(_app.Shows("LoginPage"), screen.Render());
            _app.SignIn();
            Assert.True(_app.Shows("CableNotConnectedPage"), screen.Render());

            var restarted = _app.Start();
            Assert.True(_app.Shows("CableNotConnectedPage"), restarted.Render());
            restarted.Tap(restarted.Find("bar: ic_menu"));
            Assert.True(restarted.WaitFor(s => s.Contains("-- side menu") && s.Contains("item: Exit")), restarted.Render());
        }
    }
}
