/*
 * Cellular-first strategy. Execute first removes the Wi-Fi routing through the router. It then
 * polls every 2.5 seconds and completes only once the device reports a connection to the Enet
 * Wi-Fi SSID.
 */
using System;
using System.Threading.Tasks;
using Android.Net.Wifi;
using DortaVan.Droid.Services.NetworkPreferenceService_V2.Router;
using NLog;
using Xamarin.Forms;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    /// <summary>
    /// Prioritization a WIFI Cellular NetAccess
    /// </summary>
    public class CellularFirstInternetPreferenceStrategy : BasePreferenceStrategy, IConnectionPreferenceStrategy
    {
        private readonly IWifiRequestRouter _router;

        public CellularFirstInternetPreferenceStrategy()
        {
            // The router is looked up by its concrete WifiRequestRouter type and held through the
            // interface.
            _router = DependencyService.Get<WifiRequestRouter>();
        }
        
        
        public async Task Execute()
        {
            await _router.DeleteRouting();
            // The loop has no timeout, so the awaiting caller waits until the Enet SSID is seen.
            while (!IsConnectedToEnetWifiAdapter())
                await Task.Delay(2500);
        }
    }
}
