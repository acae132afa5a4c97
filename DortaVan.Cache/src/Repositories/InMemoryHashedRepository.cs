/*
 * Holds the hash and records in two fields of this instance, keeping the same contract as the
 * cached hashed repository but without persistence. Until SetRecordsAsync runs, the hash is null
 * and the records are default, so GetCachedRecords throws for a reference type T.
 */
using System;
using System.Threading.Tasks;

namespace DortaVan.Cache.Repositories
{
    public class InMemoryHashedRepository<T> : IHashedRepository<T>
    {
        private string _hash;
        private T _records;

        public Task<string> GetStoredItemsHash()
        {
            return Task.FromResult(_hash);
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


        public Task<T> TryGetCachedRecords()
        {
            return Task.FromResult(_records);
        }

        public Task SetRecordsAsync(string hash, T records)
        {
            _hash = hash;
            _records = records;

            return Task.CompletedTask;
        }

    }
}
