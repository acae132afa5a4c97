/*
 * Adapts an Akavache IBlobCache to ICacheService. Single-key calls go straight to the blob cache.
 * Multi-key calls go through BulkOperationsMixin, but only when the key or entry set is non-empty;
 * otherwise they return an empty result or do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;

namespace DortaVan.Cache.Core
{
    public class AkavacheCacheService : ICacheService
    {
        private readonly IBlobCache _cache;

        public AkavacheCacheService(IBlobCache blobCache)
        {
            _cache = blobCache;
        }

        public async Task<IEnumerable<string>> GetAllKeys()
        {
            return await _cache.GetAllKeys();
        }

        public async Task InvalidateObjects<T>(IEnumerable<string> keys)
        {
            if (keys.Any())
            {
                await BulkOperationsMixin.InvalidateObjects<T>(_cache, keys);
            }
        }

        public async Task<T> GetObject<T>(string key)
        {
            try
            {
                // Akavache throws KeyNotFoundException for a missing key, and the catch turns it
                // into default(T). Callers then get null for a reference type and cannot tell a
                // missing entry from a stored default.
                return await _cache.GetObject<T>(key);
            }
            catch (KeyNotFoundException)
            {
                return default;

            }
        }

        public async Task<IDictionary<string, T>> GetObjectsWithKeys<T>(IEnumerable<string> keys)
        {
            if (!keys.Any())
            {
                return new Dictionary<string, T>();
            }

            return await BulkOperationsMixin.GetObjects<T>(_cache, keys);
        }

        public async Task<IReadOnlyList<T>> GetObjects<T>(IEnumerable<string> keys)
        {
            if (!keys.Any())
            {
                return new List<T>();
            }

            var objects = await BulkOperationsMixin.GetObjects<T>(_cache, keys);
            // Only the dictionary's values are returned and the keys are dropped, so
            // GetObjectsWithKeys is the call to use when the caller must know which value came
            // from which key.
            return objects?.Values.ToList();
        }

        public async Task InsertObject<T>(string key, T target)
        {
            await _cache.InsertObject(key, target);
        }

        public async Task InsertObjects<T>(IDictionary<string, T> targets)
        {
            if (targets.Any())
            {
                await BulkOperationsMixin.InsertObjects(_cache, targets);
            }
        }
    }
}
