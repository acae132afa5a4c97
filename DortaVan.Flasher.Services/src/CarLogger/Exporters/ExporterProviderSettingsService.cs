/*
 * Keeps exporter API settings in the cache, one entry per customer, and uses a built-in default
 * collection when the cache returns nothing. Every read goes through GetFromCacheAsync, which also
 * fills in missing allowed authentication types in memory. GetAll hands out clones.
 * SetProviderSettings reads, merges and writes back the whole collection while holding a
 * single-entry semaphore, so overlapping saves cannot interleave.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;
using DortaVan.Cache;

namespace DortaVan.Flasher.Services.CarLogger.Exporters
{
    public class ExporterProviderSettingsService : IExporterProviderSettingsService
    {
        /// <summary>
        /// Customer id 42 gives the key "exporters.42", so each customer's settings are stored
        /// separately.
        /// </summary>
        private const string CacheKey = "exporters.{0}";

        private readonly ICacheService _cacheService;
        private readonly IAppContext _appContext;
        /// <summary>
        /// Lets one SetProviderSettings run at a time; GetAll does not wait on it.
        /// </summary>
        private SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        public ExporterProviderSettingsService(ICacheService cacheService, IAppContext appContext)
        {
            _cacheService = cacheService;
            _appContext = appContext;
        }

        public async Task<IReadOnlyList<ExporterProviderApiSettings>> GetAll()
        {
            // Cloning gives callers their own objects and arrays, so editing them does not change
            // the collection read from the cache.
            return (await GetFromCacheAsync()).Select(c => c.Clone()).ToList();
        }

        public async Task SetProviderSettings(IReadOnlyList<ExporterProviderApiSettings> settings)
        {
            try
            {
                await _semaphoreSlim.WaitAsync();

                var collection = await GetFromCacheAsync();
                collection.Update(settings);

                await InsertToCache(collection);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        private async Task InsertToCache(ExporterProviderApiSettingsCollection collection)
        {
            var key = string.Format(CacheKey, _appContext.CurrentUser.Context.CustomerId);
            await _cacheService.InsertObject(key, collection);
        }

        private async Task<ExporterProviderApiSettingsCollection> GetFromCacheAsync()
        {
            var key = string.Format(CacheKey, _appContext.CurrentUser.Context.CustomerId);
            // A null result from the cache falls back to Default(), which is written only when
            // SetProviderSettings saves.
            var collection = await _cacheService.GetObject<ExporterProviderApiSettingsCollection>(key) ?? ExporterProviderApiSettingsCollection.Default();
            // Only entries with a null or empty AllowedAuthenticationTypes are upgraded; the
            // change stays in memory until a save writes it back.
            UpgradeDataVersion(collection.Where(c => c.AllowedAuthenticationTypes == null || c.AllowedAuthenticationTypes.Length == 0));

            return collection;
        }

        /// <summary>
        /// Sets User only for the DortaVanLogsCloud type and User plus Anonymous for Spoolstreet;
        /// entries of any other type keep the gap.
        /// </summary>
        private static void UpgradeDataVersion(IEnumerable<ExporterProviderApiSettings> restoreSettings)
        {
            foreach (var setting in restoreSettings)
            {
                // upgrade
                if (setting.Type == ExporterProviderType.DortaVanLogsCloud)
                {
                    setting.AllowedAuthenticationTypes = new[] { ExporterProviderAuthenticationType.User };
                }
                else if (setting.Type == ExporterProviderType.Spoolstreet)
                {
                    setting.AllowedAuthenticationTypes = new[] { ExporterProviderAuthenticationType.User, ExporterProviderAuthenticationType.Anonymous };
                }
            }
        }
    }
}
