/*
 * Async key-value cache contract for typed objects. It offers single and batch reads, single and
 * batch writes, removal by keys, and a listing of all keys.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cache
{
    public interface ICacheService
    {
        Task<IEnumerable<string>> GetAllKeys();

        /// <summary>
        /// Remove all objects of a certain key
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        Task InvalidateObjects<T>(IEnumerable<string> keys);

        Task<T> GetObject<T>(string key);
        /// <summary>
        /// Returns the results keyed by their cache key, whereas GetObjects returns only the
        /// values.
        /// </summary>
        Task<IDictionary<string, T>> GetObjectsWithKeys<T>(IEnumerable<string> keys);
        Task<IReadOnlyList<T>> GetObjects<T>(IEnumerable<string> keys);
        Task InsertObject<T>(string key, T target);
        Task InsertObjects<T>(IDictionary<string, T> targets);
    }
}
