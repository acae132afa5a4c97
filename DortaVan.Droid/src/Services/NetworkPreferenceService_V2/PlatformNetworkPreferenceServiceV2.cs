/*
 * Registers a platform network preference implementation with the Xamarin.Forms DependencyService.
 * Both preference methods ignore their configuration and return a completed task, and opening
 * Wi-Fi settings throws NotImplementedException.
 */
using DortaVan.Flasher.Services.NetworkPreferences;
using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.Services.NetworkPreferenceService_V2.PlatformNetworkPreferenceServiceV2))]

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    public class PlatformNetworkPreferenceServiceV2 : IPlatformNetworkPreferenceService
    {
        public Task SetNetworkPreferenceForFlashingCommunication(NetworkPreferenceConfiguration config)
        {
            return Task.CompletedTask;
        }

        public Task SetNetworkPreferenceForInternetUse(NetworkPreferenceConfiguration config)
        {
            return Task.CompletedTask;
        }

        public Task OpenWifiSettings()
        {
            throw new NotImplementedException();
        }
    }
}
