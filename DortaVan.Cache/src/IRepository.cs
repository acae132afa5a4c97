/*
 * Async contract for a store of typed records grouped under a parent id, with reads, writes,
 * invalidation and a Changed event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Cache
{
    public interface IRepository<T>
    {
        /// <summary>
        /// The event passes plain EventHandler arguments, so it carries no detail of which records
        /// changed.
        /// </summary>
        public event EventHandler? Changed;

        // get entire list of items
        Task<IEnumerable<T>?> GetAllAsync(string parentId);

        Task<T?> GetAsync(string parentId, string id);

        // delete an object by key
        Task InvalidateAsync(string parentId, params string[] ids);

        Task SetAsync(string parentId, string id, T record);

        Task SetMultipleAsync(string parentId, IDictionary<string, T> records);

        Task SetManyAsync(string parentId, IDictionary<string, T> records);
    }
}
