// Stands in for Rg.Plugins.Popup's PopupNavigation and Popup.Init: popups are pushed on, and popped off,
// the application's modal stack, which the platform (here the host) shows above the pages.
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private static INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task PushAsync(PopupPage page, bool animate = true) => Navigation.PushModalAsync(page, animate);

        /// <summary>Closes the top popup; a modal page that is not a popup stays.</summary>
        public async Task PopAsync(bool animate = true)
        {
            if (Navigation.ModalStack.LastOrDefault() is PopupPage)
            {
                await Navigation.PopModalAsync(animate);
            }
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// Android's start-up call (DortaVan.Droid passes its activity). Popups are Xamarin.Forms modal pages here,
        /// so there is no platform layer to set up.
        /// </summary>
        public static void Init(object context)
        {
        }
    }
}
