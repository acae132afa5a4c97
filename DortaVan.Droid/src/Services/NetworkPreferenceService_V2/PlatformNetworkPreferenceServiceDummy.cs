/*
 * Implements the platform network preference interface with no-op methods that only log the method
 * name and return an already completed task. Opening Wi-Fi settings throws
 * NotImplementedException.
 */
using System;
using System.Threading.Tasks;
using NLog;
using DortaVan.Flasher.Services.NetworkPreferences;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    public class PlatformNetworkPreferenceServiceDummy : IPlatformNetworkPreferenceService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public Task OpenWifiSettings()
        {
            throw new NotImplementedException();
        }

        public Task SetNetworkPreferenceForFlashingCommunication(NetworkPreferenceConfiguration configuration)
        {
            // The configuration is ignored. Callers awaiting this continue at once and no network
            // binding is changed.
            Logger.Info("SetNetworkPreferenceForFlashingCommunication");
            return Task.CompletedTask;
        }

        public Task SetNetworkPreferenceForInternetUse(NetworkPreferenceConfiguration configuration)
        {
            Logger.Info("SetNetworkPreferenceForInternetUse");
            return Task.CompletedTask;
        }
    }
}
