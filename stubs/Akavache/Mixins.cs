// Stands in for Akavache's JsonSerializationMixin and BulkOperationsMixin: objects kept as JSON bytes by key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Akavache
{
    public static class JsonSerializationMixin
    {
        /// <summary>
        /// A missing key ends the observable with a KeyNotFoundException.
        /// </summary>
        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Get(new[] { key }).Select(found => found.TryGetValue(key, out var data)
                ? Deserialize<T>(data)
                : throw new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
        }

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value)
        {
            return blobCache.Insert(new Dictionary<string, byte[]> { [key] = Serialize(value) });
        }

        internal static byte[] Serialize<T>(T value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, GetSettings()));
        }

        internal static T Deserialize<T>(byte[] data)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data), GetSettings());
        }

        private static JsonSerializerSettings GetSettings()
        {
            return new JsonSerializerSettings
            {
                DateTimeZoneHandling = BlobCache.ForcedDateTimeKind switch
                {
                    DateTimeKind.Utc => DateTimeZoneHandling.Utc,
                    DateTimeKind.Local => DateTimeZoneHandling.Local,
                    DateTimeKind.Unspecified => DateTimeZoneHandling.Unspecified,
                    _ => DateTimeZoneHandling.RoundtripKind
                }
            };
        }
    }

    public static class BulkOperationsMixin
    {
        /// <summary>
        /// Only the keys found are in the result.
        /// </summary>
        public static IObservable<IDictionary<string, T>> GetObjects<T>(this IBlobCache blobCache, IEnumerable<string> keys)
        {
            return blobCache.Get(keys).Select(found =>
                (IDictionary<string, T>)found.ToDictionary(x => x.Key, x => JsonSerializationMixin.Deserialize<T>(x.Value)));
        }

        public static IObservable<Unit> InsertObjects<T>(this IBlobCache blobCache, IDictionary<string, T> keyValuePairs)
        {
            return blobCache.Insert(keyValuePairs.ToDictionary(x => x.Key, x => JsonSerializationMixin.Serialize(x.Value)));
        }

        public static IObservable<Unit> InvalidateObjects<T>(this IBlobCache blobCache, IEnumerable<string> keys)
        {
            return blobCache.Invalidate(keys);
        }
    }
}
