using System;
using System.IO;
using Android.OS;
using AndroidHost;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DortaVan.Tests.Host
{
    public class HostScreenTests
    {
        private sealed class GreetingActivity : FormsAppCompatActivity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                ToolbarResource = 0; // this page has no Android bar (an app sets its own)
                Forms.Init(this, savedInstanceState);
                var result = new Label { Text = "Who are you?" };
                var name = new Entry { Placeholder = "Name" };
                var greet = new Button { Text = "Greet" };
                greet.Clicked += async (s, e) =>
                {
                    var page = (Page)greet.Parent.Parent;
                    result.Text = await page.DisplayAlert("Greeting", "Hello " + name.Text, "Thanks", "No") ? "thanked" : "refused";
                };
                LoadApplication(new Xamarin.Forms.Application
                {
                    MainPage = new ContentPage { Title = "Welcome", Content = new StackLayout { Children = { result, name, greet } } }
                });
            }
        }

        [Fact]
        public void Typing_tapping_and_answering_reach_the_page()
        {
            var data = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
            var screen = AndroidRuntime.Start(data, () => new Android.App.Application(), () => new GreetingActivity());

            Assert.Contains("== Welcome", screen.Render());
            screen.Type(screen.Find("entry: Name"), "Ada");
            screen.Render();
            screen.Tap(screen.Find("button: Greet"));
            Assert.True(screen.WaitFor(s => s.Contains("[dialog] Greeting Hello Ada: Thanks | No")));
            screen.Answer("thanks");
            Assert.True(screen.WaitFor(s => s.Contains("label: thanked") && !s.Contains("[dialog]")));
        }
    }
}
