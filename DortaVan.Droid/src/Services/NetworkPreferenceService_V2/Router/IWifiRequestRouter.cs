using System.Threading.Tasks;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2.Router
{
    public interface IWifiRequestRouter
    {
        Task DeleteRouting();
        Task RouteThroughInternetNetwork();
        Task RouteThrough(string[] ssidPatterns);
    }
}
