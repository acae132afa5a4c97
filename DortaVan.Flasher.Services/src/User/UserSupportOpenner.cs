/*
 * Opens the help documentation through the platform launcher. Signed-in dealers get the dealer
 * documents page and everyone else gets the general overview page.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.User
{
    public class UserSupportOpenner : IUserSupportOpenner
    {
        private const string ConfluenceUrl = "https://docs.example/wiki/spaces/DOCS/overview?homepageId=393218";

        private const string DealerConfluenceUrl = "https://docs.example/wiki/spaces/DOCS/pages/36012034/Dealer+documents";

        private readonly Services.AppContext.IAppContext _appContext;

        public UserSupportOpenner(Services.AppContext.IAppContext appContext)
        {
            _appContext = appContext;
        }

        public async Task Open()
        {
            // Launcher.OpenAsync hands the URI to the platform to open.
            await Launcher.OpenAsync(GetUrl());
        }

        private Uri GetUrl()
        {
            // Both checks must pass, so a signed-out user always gets the general page.
            if (_appContext.IsLoggedIn() && _appContext.IsDealer())
            {
                return new Uri(DealerConfluenceUrl);
            }
            else
            {
                return new Uri(ConfluenceUrl);
            }

        }
    }
}
