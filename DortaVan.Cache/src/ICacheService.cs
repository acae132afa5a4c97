/*
 * Async contract for a keyed object cache with typed reads, writes and invalidation by single key
 * or by batch. The nullable results let a read report that nothing was found.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Cache
{
    public interface ICacheService
    {
        Task<IEnumerable<string>?> GetAllKeys();

        Task InvalidateObjects<T>(IEnumerable<string> keys);

        Task<T?> GetObject<T>(string key);

        Task<IDictionary<string, T>?> GetObjectsWithKeys<T>(IEnumerable<string> keys);

        Task<IReadOnlyList<T>?> GetObjects<T>(IEnumerable<string> keys);

        Task InsertObject<T>(string key, T target);

        Task InsertObjects<T>(IDictionary<string, T> targets);
    }
}
