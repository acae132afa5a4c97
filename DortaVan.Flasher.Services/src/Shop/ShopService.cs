using System;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Common;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Client.Shop
{
    /// <summary>
    /// ShopClient's REST calls plus the external provider sign-in, a browser round trip to the shop
    /// that ends on the app's callback address with the customer's data as properties.
    /// </summary>
    public class ShopService : ShopClient, IShopService
    {
        private static readonly Uri CallbackUri = new Uri("dortavan://externalauth");

        public ShopService(IHttpClientFactory httpClientFactory, string url) : base(httpClientFactory, url)
        {
        }

        public Task<WebAuthenticatorResult> AuthenticateCustomerByExternalAuth(string scheme)
        {
            var baseUri = new Uri(Url.EndsWith("/") ? Url : Url + "/");
            var url = new Uri(baseUri, $"api/shop/externalauth/{Uri.EscapeDataString(scheme)}?callback={Uri.EscapeDataString(CallbackUri.ToString())}");
            return WebAuthenticator.AuthenticateAsync(url, CallbackUri);
        }
    }
}
