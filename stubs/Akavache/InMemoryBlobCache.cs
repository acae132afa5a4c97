// Stands in for Akavache's InMemoryBlobCache: bytes by key in process memory, so every read gives a fresh copy.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Akavache
{
    public class InMemoryBlobCache : IBlobCache
    {
        private readonly ConcurrentDictionary<string, byte[]> _cache = new ConcurrentDictionary<string, byte[]>();

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return Observable.Return<IEnumerable<string>>(_cache.Keys.ToList());
        }

        public IObservable<IDictionary<string, byte[]>> Get(IEnumerable<string> keys)
        {
            var found = new Dictionary<string, byte[]>();
            foreach (var key in keys)
            {
                if (_cache.TryGetValue(key, out var data))
                {
                    found[key] = data;
                }
            }

            return Observable.Return<IDictionary<string, byte[]>>(found);
        }

        public IObservable<Unit> Insert(IDictionary<string, byte[]> keyValuePairs)
        {
            foreach (var pair in keyValuePairs)
            {
                _cache[pair.Key] = pair.Value;
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> Invalidate(IEnumerable<string> keys)
        {
            foreach (var key in keys)
            {
                _cache.TryRemove(key, out _);
            }

            return Observable.Return(Unit.Default);
        }
    }
}
