/*
 * Keeps one record set of type T in the cache together with a caller-supplied hash string, under
 * two keys built from the type's name. A caller can compare hashes to decide whether the stored
 * records need replacing.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Cache;
using Newtonsoft.Json;

namespace DortaVan.Cache.Repositories
{
    public class AkavacheHashedRepository<T> : IHashedRepository<T>
    {
        private static readonly string HashKey = "HashedStorage.Templates." + typeof(T).Name + ".Hash";
        private static readonly string RecordsKey = "HashedStorage.Templates." + typeof(T).Name + ".Records";

        private readonly ICacheService _cacheService;

        public AkavacheHashedRepository(ICacheService cacheService)
        {
            _cacheService = cacheService;
        }

        public async Task<T> GetCachedRecords()
        {
            var records = await TryGetCachedRecords();
            if (records == null)
            {
                throw new InvalidOperationException("Records must exists");
            }

            return records;
        }


        public async Task<T> TryGetCachedRecords()
        {
            // Records are stored as a JSON string rather than as an object. A missing key, which
            // the cache service turns into null, and an empty string both yield default.
            var rawRecords = await _cacheService.GetObject<string>(RecordsKey);
            if (string.IsNullOrEmpty(rawRecords))
            {
                return default;
            }

            return Deserialize(rawRecords);
        }

        public async Task<string> GetStoredItemsHash()
        {
            return await _cacheService.GetObject<string>(HashKey);
        }

        public async Task SetRecordsAsync(string hash, T records)
        {
            // These are two separate inserts, each under its own key: the hash first, then the
            // serialized records.
            await _cacheService.InsertObject(HashKey, hash);

            var raw = Serialize(records);
            await _cacheService.InsertObject(RecordsKey, raw);
        }

   
        private string Serialize(T records)
        {
            return JsonConvert.SerializeObject(records, GetSettings());
        }

        private T Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, GetSettings());
        }

        /// <summary>
        /// A fresh settings object is built on each call. Members that are null or equal to their
        /// type's default are left out of the JSON, so on read they keep whatever value the new
        /// object starts with.
        /// </summary>
        private JsonSerializerSettings GetSettings()
        {
            return new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Ignore
            };
        }

    }
}
