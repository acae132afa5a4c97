/*
 * Wi-Fi strategy that routes traffic through Enet only when needed. Execute reads the current
 * SSID, and on a mismatch it logs the SSID and asks the router to route through the Enet SSIDs.
 */
using System;
using System.Threading.Tasks;
using Android.Net.Wifi;
using DortaVan.Droid.Services.NetworkPreferenceService_V2.Router;
using NLog;
using Xamarin.Forms;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    public class EnetWifiPreferenceStrategy : BasePreferenceStrategy, IConnectionPreferenceStrategy
    {
        private readonly IWifiRequestRouter _router;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public EnetWifiPreferenceStrategy()
        {
            _router = DependencyService.Get<WifiRequestRouter>();
        }

        public async Task Execute()
        {
            // The SSID is null when WifiManager or ConnectionInfo is missing; it is still passed
            // to SsidContains.
            var ssid = WifiManager?.ConnectionInfo?.SSID;
            if (!ssid.SsidContains(EnetSSIDs))
            {
                Logger.Info("Connected WIFI is not Enet. {SSID}", ssid);
                await _router.RouteThrough(EnetSSIDs);
            }
        }
    }
}
