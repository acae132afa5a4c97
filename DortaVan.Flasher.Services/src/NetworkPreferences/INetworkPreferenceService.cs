/*
 * Reads and applies the network preference configuration, and switches the network preference
 * between flashing communication and internet use. It can also prompt the user to configure WiFi
 * in settings.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.NetworkPreferences
{
    public interface INetworkPreferenceService
    {
        Task<NetworkPreferenceConfiguration> GetConfiguration();
        Task ApplyConfiguration(NetworkPreferenceConfiguration configuration);
        Task SetNetworkPreferenceForFlashingCommunication();
        Task SetNetworkPreferenceForInternetUse();
        Task ShowConfigureWifiInSettingsPrompt();
    }
}
