/*
 * Reacts to Android networks becoming available by checking whether the connected Wi-Fi SSID
 * matches one of the given patterns. On a match it cancels the watchdog, binds the whole process
 * to that network and completes the caller's task with true. Otherwise it releases the process
 * binding and leaves the task for the watchdog, which completes it with false. Since both outcomes
 * go through TrySetResult, only the first one takes effect.
 */
using Android.Net;
using Android.Net.Wifi;
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2.Router
{
    public class RouterNetworkCallback : ConnectivityManager.NetworkCallback
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        private readonly TaskCompletionSource<bool> resultTcs;
        private readonly CancellationTokenSource timeoutCts;
        private readonly ConnectivityManager _connectivityManager =
        (ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
        private readonly WifiManager _wifiManager =
        (WifiManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.WifiService);
        private readonly IReadOnlyList<string> _wifiSSids;
        public IReadOnlyList<string> SSID_Patterns => _wifiSSids;
        public RouterNetworkCallback(
            string[] enetSSIDs,
            TaskCompletionSource<bool> tcs)
        {
            // Copies the patterns into a read-only list, so later changes to the caller's array do
            // not affect matching. A null array throws here.
            _wifiSSids = enetSSIDs.ToList().AsReadOnly();
            resultTcs = tcs;

            timeoutCts = TimeoutWatchdog.Create(
            Log,
            WatchdogTimeout);
        }
        public override void OnAvailable(Android.Net.Network network)
        {
            base.OnAvailable(network);
            Log.Info("Network Available");
            // The network argument is not checked. The match comes from the current Wi-Fi
            // connection info instead.
            if (GetConnectedSSID().SsidContains(SSID_Patterns))
            {
                timeoutCts.Cancel();
                // The old binding is cleared first and then replaced by the matched network, so
                // all process traffic goes through it.
                BindProcessToEnet(null);
                BindProcessToEnet(network); // We know it's Wi-Fi now
                Log.Info("SSID patterns: {0}", SSID_Patterns);
                resultTcs.TrySetResult(true);
            }
            else
            {
                // The task is not completed here. A network with a non-matching SSID, or a null
                // SSID when the state is not COMPLETED, only releases the binding and keeps
                // waiting.
                BindProcessToEnet(null);
            }
        }
        // Binds the app to use this specific network for all traffic, or releases the binding for null
        private void BindProcessToEnet(Android.Net.Network network)
        {
            Log.Info("Connecting to ", network is not null ? "ENET_NETWORK" : "EMTPY_NETWORK");
            _connectivityManager.BindProcessToNetwork(network);
        }

        private string GetConnectedSSID()
        {
            var wifiInfo = _wifiManager.ConnectionInfo;
            Log.Info("SSID: {0}, state: {1}", wifiInfo?.SSID, wifiInfo?.SupplicantState?.ToString());
            // An SSID is returned only for the supplicant state COMPLETED; every other state
            // returns null.
            return (wifiInfo?.SupplicantState?.ToString() == "COMPLETED")
                ? wifiInfo.SSID : null;
        }

        /// <summary>
        /// Completes the task with false unless a matching network has already set it to true.
        /// </summary>
        private void WatchdogTimeout() => resultTcs.TrySetResult(false);
    }
}
