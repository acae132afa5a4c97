/*
 * Routes app traffic over a Wi-Fi network chosen by SSID prefix, using Android's
 * ConnectivityManager network-request API, and tears that routing down again. RouteThrough first
 * stops any earlier request and then picks one pattern. It requests a Wi-Fi network matching that
 * pattern as a prefix, without requiring internet capability, and waits until its task source is
 * completed. The single networkCallback field is the shared state: StopRouting unregisters it,
 * clears the process network binding and sets it back to null. Every public method calls
 * StopRouting first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using NLog;
using Application = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.Services.NetworkPreferenceService_V2.Router.WifiRequestRouter))]

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2.Router
{
    public class WifiRequestRouter : IWifiRequestRouter
    {
        #region Private Fields

        private readonly ConnectivityManager connectivityManager =  (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
        
        private readonly WifiManager wifiManager =  (WifiManager)Application.Context.GetSystemService(Context.WifiService);

        /// <summary>
        /// Holds the callback for the current request. Null means nothing is routed, so repeated
        /// StopRouting calls have no effect.
        /// </summary>
        private RouterNetworkCallback networkCallback;
        
        #endregion
        
        #region Public Methods

        public Task DeleteRouting()
        {
            StopRouting();

            return Task.CompletedTask;
        }

        public Task RouteThroughInternetNetwork()
        {
            try
            {
                StopRouting();
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "RouteThroughInternetNetwork");
            }
            
            return Task.CompletedTask;
        }

        public async Task RouteThrough(string[] ssidPatterns)
        {
            try
            {
                StopRouting();

                // Each pattern is a literal prefix; the first one that prefixes a visible network's
                // SSID is used, otherwise the first pattern.
                var visibleSsids = this.wifiManager.ScanResults?.Select(r => r.Ssid).ToList();
                // Example: patterns ["AB","CD"] with a visible SSID "CDnet" choose "CD". With no
                // match, or when ScanResults is null, "AB" is used because the comparison to true
                // fails.
                var chosenPattern = ssidPatterns.FirstOrDefault(p => visibleSsids?.Any(s => s != null && s.StartsWith(p, StringComparison.Ordinal)) == true)
                    ?? ssidPatterns.FirstOrDefault() ?? string.Empty;
                var ssidPattern = new PatternMatcher(chosenPattern, Pattern.Prefix);
                var specifier = new WifiNetworkSpecifier.Builder()
                    .SetSsidPattern(ssidPattern)
                    .Build();
                // Removing the internet capability lets the request match a Wi-Fi network that
                // offers no internet access.
                var request = new NetworkRequest.Builder()
                    .AddTransportType(TransportType.Wifi)
                    .RemoveCapability(NetCapability.Internet)
                    .SetNetworkSpecifier(specifier)
                    .Build();

                var tcs = new TaskCompletionSource<bool>();

                // The callback gets the full pattern list and the task source; only it holds tcs.
                this.networkCallback = new RouterNetworkCallback(ssidPatterns, tcs);

                this.connectivityManager.RequestNetwork(request, this.networkCallback);

                // The await ends only once the callback completes tcs, so the log line below waits
                // for that.
                var result = await tcs.Task;
            
                Logger.Info("RouteThrough SSIDs[{@ssids}] result: {result}", string.Join(", ", ssidPatterns), result);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "RouteThrough");
            }
        }
        
        #endregion

        #region Private Methods

        private void StopRouting()
        {
            try
            {
                if (this.networkCallback == null)
                {
                    return;
                }
            
            
                Logger.Info("StopRouting for SSIDs[{@ssids}]", string.Join(", ", this.networkCallback.SSID_Patterns));
                this.connectivityManager.UnregisterNetworkCallback(this.networkCallback);
                // Passing null removes the process-wide network binding, so traffic follows the
                // default network again.
                this.connectivityManager.BindProcessToNetwork(null);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Error StopRouting");
            }
            finally
            {
                // Clearing in finally means a failed unregister is logged and not retried on the
                // next call.
                this.networkCallback = null;
            }
        }
        
        #endregion
        
        #region Fields

        static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #endregion
    }
}
