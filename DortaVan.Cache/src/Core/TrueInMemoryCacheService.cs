/*
 * Keeps objects by reference in a thread-safe dictionary with no serialization, so a read returns
 * the same instance that was stored. Reads cast each stored object to the requested type, and an
 * entry of another type reads as default instead of throwing. Nothing expires, so entries leave
 * only through InvalidateObjects.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent; 
using System.Threading.Tasks; 

namespace DortaVan.Cache.Core
{
    public class TrueInMemoryCacheService : ICacheService
    {
        private readonly ConcurrentDictionary<string, object> _cache = new ConcurrentDictionary<string, object>();

        public Task<IEnumerable<string>> GetAllKeys()
        {
            // The key sequence is lazy: it is read from the live dictionary when the caller
            // enumerates it, not when this method is called.
            return Task.FromResult(_cache.Select(x => x.Key));
        }

        public Task<T?> GetObject<T>(string key)
        {
            if (_cache.TryGetValue(key, out var obj))
            {
                return Task.FromResult(GetVal<T?>(obj));

            }

            return Task.FromResult(default(T));
        }

        public Task<IReadOnlyList<T>?> GetObjects<T>(IEnumerable<string> keys)
        {
            var list = new List<T>();

            foreach (var key in keys)
            {
                if (_cache.TryGetValue(key, out var obj))
                {
                    // Missing keys are skipped, so the list can be shorter than keys and does not
                    // show which keys were found. An entry of the wrong type adds a default
                    // instead.
                    list.Add(GetVal<T>(obj));
                }

            }

            return Task.FromResult((IReadOnlyList<T>) list);
        }

        public Task<IDictionary<string, T>?> GetObjectsWithKeys<T>(IEnumerable<string> keys)
        {
            var dict = new Dictionary<string, T>();

            foreach (var key in keys)
            {
                if (_cache.TryGetValue(key, out var obj))
                {
                    dict[key] = GetVal<T>(obj);
                }
            }

            return Task.FromResult((IDictionary<string, T>) dict);
        }

        public Task InsertObject<T>(string key, T target)
        {
            // Overwrites any existing value under the key, and a null key makes the dictionary
            // throw.
            _cache[key] = target;
            return Task.CompletedTask;
        }

        public Task InsertObjects<T>(IDictionary<string, T> targets)
        {
            foreach (var target in targets)
            {
                _cache[target.Key] = target.Value;
            }
            return Task.CompletedTask;
        }

        public Task InvalidateObjects<T>(IEnumerable<string> keys)
        {
            foreach (var key in keys)
            {
                _cache.TryRemove(key, out var _);
            }
            return Task.CompletedTask;
        }

        private T GetVal<T>(object obj)
        {
            if (obj is T tobj)
            {
                return tobj;
            } else
            {
                return default(T);
            }
        }

    }
}
