/*
 * Shared base for the network preference strategies. It takes the system WifiManager and reports
 * whether the current Wi-Fi SSID matches the single configured Enet SSID.
 */
using Android.Net;
using Android.Net.Wifi;
using NLog;
using static Android.Content.Context;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    public class BasePreferenceStrategy
    {
        /// <summary>
        /// GetSystemService can return null, which is why every read of WifiManager goes through a
        /// null-conditional.
        /// </summary>
        protected readonly WifiManager WifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(WifiService);
        protected readonly string[] EnetSSIDs = { Constants.EnetSsid };
        
        /// <summary>
        /// The result is SsidContains over the adapter SSIDs.
        /// </summary>
        public bool IsConnectedToEnetWifiAdapter() =>
            (WifiManager?.ConnectionInfo?.SSID).SsidContains(EnetSSIDs);
    }
}
