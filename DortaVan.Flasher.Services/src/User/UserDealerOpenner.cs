/*
 * Opens a fixed dealer web page through Xamarin.Essentials Launcher and awaits the platform's
 * launch request.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.User
{
    public class UserDealerOpenner : IUserDealerOpenner
    {
        private const string Url = "https://www.tuning-shop.example/dealer-locator/";

        public async Task Open()
        {
            await Launcher.OpenAsync(Url);
        }
    }
}
