/*
 * Turns a Wi-Fi broadcast into a boolean result on a TaskCompletionSource supplied by the caller:
 * a STATE_CHANGE intent sets true and the watchdog callback sets false. Because TrySetResult is
 * used, the first outcome wins and any later broadcast or timeout is ignored.
 */
using Android.Content;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2.Router
{
    public class NetworkSuggestionBroadcastReceiver : BroadcastReceiver
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger(); 
        private readonly TaskCompletionSource<bool> _tcs;
        private readonly CancellationTokenSource timeoutCts;

        public NetworkSuggestionBroadcastReceiver(TaskCompletionSource<bool> tcs)
        {
            _tcs = tcs;
            // WatchdogTimeout is passed as the callback that the watchdog will invoke.
            timeoutCts = TimeoutWatchdog.Create(Log, WatchdogTimeout);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Any other action leaves the task pending, so only the watchdog can then settle it.
            if (intent.Action == "android.net.wifi.STATE_CHANGE")
                _tcs.TrySetResult(true);
        }


        private void WatchdogTimeout()
        {
            _tcs.TrySetResult(false);
        }

    }
}
