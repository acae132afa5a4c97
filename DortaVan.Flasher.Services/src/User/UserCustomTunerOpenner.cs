/*
 * Asks Xamarin.Essentials Launcher to open a fixed web page with the platform's default handler,
 * and awaits that launch request.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.User
{
    public class UserCustomTunerOpenner : IUserCustomTunerOpenner
    {
        private const string Url = "https://wiki.example/spaces/TUNING/pages/609943553/Custom+Tuners+list";
        
        public async Task Open()
        {
            await Launcher.OpenAsync(Url);
        }
    }
}
