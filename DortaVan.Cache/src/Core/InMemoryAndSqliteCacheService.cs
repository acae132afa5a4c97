/*
 * Layers two caches. Writes and invalidations go to the SQLite cache first and then to the
 * in-memory one. Reads try memory first, fall back to SQLite, and copy any values found there into
 * memory. Key listing and GetObjectsWithKeys skip memory and go straight to SQLite.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Cache.Core
{
    public class InMemoryAndSqliteCacheService : ICacheService
    {
        private readonly ICacheService _inMemoryCache;
        private readonly ICacheService _sqliteCache;

        public InMemoryAndSqliteCacheService(ICacheService inMemoryCache, ICacheService sqliteCache)
        {
            _inMemoryCache = inMemoryCache;
            _sqliteCache = sqliteCache;
        }

        public async Task<IEnumerable<string>?> GetAllKeys()
        {
            return await _sqliteCache.GetAllKeys();
        }

        public async Task InvalidateObjects<T>(IEnumerable<string> keys)
        {
            await _sqliteCache.InvalidateObjects<T>(keys);
            await _inMemoryCache.InvalidateObjects<T>(keys);
        }

        public async Task<T?> GetObject<T>(string key)
        {
            var objFromMemoryCache = await _inMemoryCache.GetObject<T?>(key);

            // A stored default such as 0 or false reads as a miss, so that key is fetched from
            // SQLite on every call.
            if (EqualityComparer<T?>.Default.Equals(objFromMemoryCache, default))
            {
                var objFromSqliteCache = await _sqliteCache.GetObject<T?>(key);

                // A SQLite miss is not stored in memory, so it is looked up again next time.
                if (objFromSqliteCache != null)
                {
                    await _inMemoryCache.InsertObject(key, objFromSqliteCache);
                }

                return objFromSqliteCache;
            }

            return objFromMemoryCache;
        }

        public async Task<IReadOnlyList<T>?> GetObjects<T>(IEnumerable<string> keys)
        {
            var objFromMemoryCache = await _inMemoryCache.GetObjectsWithKeys<T>(keys);

            // Memory is used only when its returned keys equal the requested ones in sequence. One
            // gap, for example asking for a,b and getting only a, or a repeated key, sends the
            // whole batch to SQLite.
            if (objFromMemoryCache == null || !objFromMemoryCache.Keys.SequenceEqual(keys))
            {
                var objFromSqliteCache = await _sqliteCache.GetObjectsWithKeys<T>(keys);

                if (objFromSqliteCache != null)
                {
                    await _inMemoryCache.InsertObjects(objFromSqliteCache);
                }

                objFromMemoryCache = objFromSqliteCache;
            }

            return objFromMemoryCache?.Values.ToList();

        }

        public async Task InsertObject<T>(string key, T target)
        {
            // SQLite is written first, so if that write throws, memory is left unchanged and
            // cannot serve a value that never reached SQLite.
            await _sqliteCache.InsertObject(key, target);
            await _inMemoryCache.InsertObject(key, target);
        }

        public async Task InsertObjects<T>(IDictionary<string, T> targets)
        {
            await _sqliteCache.InsertObjects(targets);
            await _inMemoryCache.InsertObjects(targets);
        }

        public Task<IDictionary<string, T>?> GetObjectsWithKeys<T>(IEnumerable<string> keys)
        {
            return _sqliteCache.GetObjectsWithKeys<T>(keys);
        }
    }
}
