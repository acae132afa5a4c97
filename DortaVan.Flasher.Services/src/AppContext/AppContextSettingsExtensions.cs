using System;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.AppContext
{
    /// <summary>
    /// Base addresses of the services the app talks to, read from the app's settings on every call;
    /// the host hands them over, no address is built in.
    /// </summary>
    public static class AppContextSettingsExtensions
    {
        public const string BackendUrlKey = "backend_url";
        public const string ShopUrlKey = "shop_url";
        public const string LogsCloudUrlKey = "logs_cloud_url";
        public const string SpoolstreetUrlKey = "spoolstreet_url";

        public static string GetBackendUrl(this IAppContext appContext) => GetUrl(BackendUrlKey);

        public static string GetShopUrl(this IAppContext appContext) => GetUrl(ShopUrlKey);

        public static string GetLogsCloudUrl(this IAppContext appContext) => GetUrl(LogsCloudUrlKey);

        public static string GetSpoolstreetUrl(this IAppContext appContext) => GetUrl(SpoolstreetUrlKey);

        private static string GetUrl(string key)
        {
            var url = Preferences.Get(key, null);
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new InvalidOperationException($"The setting \"{key}\" (service address) is not set");
            }

            return url;
        }
    }
}
