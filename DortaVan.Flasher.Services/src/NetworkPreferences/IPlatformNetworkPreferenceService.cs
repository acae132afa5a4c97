/*
 * The platform side of network preferences: each switch receives the configuration to use, and
 * OpenWifiSettings opens the WiFi settings.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.NetworkPreferences
{
    public interface IPlatformNetworkPreferenceService
    {
        Task SetNetworkPreferenceForFlashingCommunication(NetworkPreferenceConfiguration configuration);
        Task SetNetworkPreferenceForInternetUse(NetworkPreferenceConfiguration configuration);
        Task OpenWifiSettings();
    }
}
