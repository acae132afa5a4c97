/*
 * Reads the network preference configuration from the current user's attribute. On Android, it
 * applies that configuration through the platform service before flashing or internet use, one
 * call at a time. GetConfiguration prefers an entry still stored in the cache under the "_V2" key.
 * When it finds one, it copies it into the user attribute and then overwrites the cache entry with
 * null. ApplyConfiguration writes a configuration into the user attribute and saves it through the
 * user service. On iOS the service instead shows an alert and opens the Wi-Fi settings.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Cache;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using NLog;
using Device = Xamarin.Forms.Device;

namespace DortaVan.Flasher.Services.NetworkPreferences
{
    public class NetworkPreferenceService : INetworkPreferenceService
    {
        /// <summary>
        /// The user attribute key is the plain type name, while the cache key adds a "_V2" suffix,
        /// so the two stores never share a key.
        /// </summary>
        private const string ConfigurationUserAttributeKey = nameof(NetworkPreferenceConfiguration);
        private const string ConfigurationCacheKey = nameof(NetworkPreferenceConfiguration) + "_V2";
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly ICacheService _cacheService;
        private readonly IPlatformNetworkPreferenceService _platformNetworkPreferenceService;
        private readonly IAppContext _appContext;
        private readonly IUserDialogs _userDialogs;
        /// <summary>
        /// Lazy, so the user service is resolved only when ApplyConfiguration first runs.
        /// </summary>
        private readonly Lazy<IUserService> _userService;
        /// <summary>
        /// Count of one lets only a single platform preference change run at a time, so flashing
        /// and internet settings are never applied concurrently.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1,1);

        public NetworkPreferenceService(
            ICacheService cacheService,
            IPlatformNetworkPreferenceService platformNetworkPreferenceService,
            IAppContext appContext,
            IUserDialogs userDialogs,
            Lazy<IUserService> userService)
        {
            _cacheService = cacheService;
            _platformNetworkPreferenceService = platformNetworkPreferenceService;
            _appContext = appContext;
            _userDialogs = userDialogs;
            _userService = userService;
        }

        public async Task<NetworkPreferenceConfiguration> GetConfiguration()
        {
            // The attribute value is read first but is replaced by the cached value whenever the
            // cache still holds one.
            var attributeConfig = await GetConfigurationFromUserAttr();
            var cacheConfig = await _cacheService.GetObject<NetworkPreferenceConfiguration>(ConfigurationCacheKey);

            if (cacheConfig != null)
            {
                attributeConfig = cacheConfig;
                // Moves the cached value into the user attribute so later reads can take it from
                // there.
                await MigrateToUserAttributes(cacheConfig);
            }

            return attributeConfig;
        }

        public async Task ApplyConfiguration(NetworkPreferenceConfiguration config)
        {
            // A null configuration is ignored without error and leaves the stored attribute
            // unchanged.
            if (config == null)
            {
                return;
            }

            // Assumes a signed-in user: CurrentUser is dereferenced here without a null check.
            var configAttr = _appContext.CurrentUser.GetAttribute(ConfigurationUserAttributeKey);
            configAttr.SetTypedValue(config);
            // Stored with the signed-in user, which is read again from the cache on each use.
            await _userService.Value.SetCurrentUserAttribute(configAttr);
        }

        public async Task SetNetworkPreferenceForFlashingCommunication()
        {
            if (Device.RuntimePlatform != Device.Android)
            {
                return;
            }

            var config = await GetConfigurationFromUserAttr();

            // A disabled configuration leaves the platform network preferences untouched.
            if (!config.Enabled)
            {
                return;
            }

            try
            {
                await _semaphoreSlim.WaitAsync();
                Logger.Info("Setting network preferences for flashing purposes");
                await _platformNetworkPreferenceService.SetNetworkPreferenceForFlashingCommunication(config);
            }
            catch (Exception e)
            {
                // Platform failures are logged and not rethrown, so this method does not fail
                // because of the platform call.
                Logger.Error(e, "Network preference flashing purposes error");
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        public async Task ShowConfigureWifiInSettingsPrompt()
        {
            if (Device.RuntimePlatform != Device.iOS)
            {
                // iOS only; the alert is awaited before the settings open, so the user reads the
                // message first.
                return;
            }

            await _userDialogs.AlertAsync(AppResources.NetworkPreference_IOS, null, AppResources.Ok);
            await _platformNetworkPreferenceService.OpenWifiSettings();
        }

        public async Task SetNetworkPreferenceForInternetUse()
        {
            if (Device.RuntimePlatform != Device.Android)
            {
                return;
            }

            var config = await GetConfigurationFromUserAttr();

            // Same gate as the flashing path: Android only and only when Enabled is set.
            if (!config.Enabled)
            {
                return;
            }

            try
            {
                await _semaphoreSlim.WaitAsync();
                Logger.Info("Setting network preferences for internet purposes");
                await _platformNetworkPreferenceService.SetNetworkPreferenceForInternetUse(config);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed here as well.
                Logger.Error(e, "Network preference internet purposes error");
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        private Task<NetworkPreferenceConfiguration> GetConfigurationFromUserAttr()
        {
            // With no signed-in user an empty UserAttribute is used, and whatever it yields for
            // the typed value is returned; the work is synchronous and only wrapped in a completed
            // task.
            return Task.FromResult((_appContext.CurrentUser?.GetAttribute(ConfigurationUserAttributeKey) ?? new UserAttribute())
                .GetTypedValue<NetworkPreferenceConfiguration>());
        }

        private async Task MigrateToUserAttributes(NetworkPreferenceConfiguration cacheConfig)
        {
            Logger.Info("Migrate config from cache to user attribute");
            // Applies first and clears the cache second, so an exception while applying leaves the
            // cache entry in place for the next read.
            await ApplyConfiguration(cacheConfig);
            await _cacheService.InsertObject<NetworkPreferenceConfiguration>(ConfigurationCacheKey, null);
        }
    }
}
