/*
 * Internet preference strategy that first removes Wi-Fi request routing and then, if the device is
 * not on the enet Wi-Fi adapter, waits five seconds.
 */
using DortaVan.Droid.Services.NetworkPreferenceService_V2.Router;
using Xamarin.Forms;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    public class WifiFirstWithLteFallbackInternetPreferenceStrategy : BasePreferenceStrategy, IConnectionPreferenceStrategy
    {
        private readonly IWifiRequestRouter _wifiRequester;

        public WifiFirstWithLteFallbackInternetPreferenceStrategy()
        {
            // This looks up the concrete WifiRequestRouter type, not the interface.
            _wifiRequester = DependencyService.Get<WifiRequestRouter>();
        }
        public async System.Threading.Tasks.Task Execute()
        {
            await _wifiRequester.DeleteRouting();
            
            if (!IsConnectedToEnetWifiAdapter())
            {
                // The delay only pauses. The connection is not checked again afterwards.
                await System.Threading.Tasks.Task.Delay(5000);
            }
        }
    }
}
