/*
 * Stores items of T in groups keyed by a parent id, each group kept as one container entry in the
 * cache service that holds an id-to-item dictionary. Reads fetch the container without locking.
 * Every write takes the instance's semaphore, reads the container, builds a new dictionary,
 * assigns it, writes the whole container back and then raises Changed. A group that has never been
 * written reads as a shared empty container from GetEmpty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Cache.Repositories
{
    public class AkavacheRepository<T> : IRepository<T>
    {
        private static readonly string CachePrefix = "Logger.Storage." + typeof(T).Name;
        private readonly ICacheService _cacheService;
        /// <summary>
        /// It has one permit, so writes through this instance run one at a time and one
        /// read-modify-write cannot lose another's change; other instances have their own
        /// semaphore.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim;

        public event EventHandler Changed;

        public AkavacheRepository(ICacheService cacheService)
        {
            _cacheService = cacheService;
            _semaphoreSlim = new SemaphoreSlim(1, 1);
        }

        public async Task<IEnumerable<T>> GetAllAsync(string parentId)
        {
            var container = await GetContainerAsync(parentId);
            // Writes replace the group's dictionary instead of changing it, so the values returned
            // here stay as they were read, and the instance changes only when the group does.
            return container.Items.Values;
        }

        public async Task<T> GetAsync(string parentId, string id)
        {
            var container = await GetContainerAsync(parentId);
            // A missing id leaves target at default(T), which is returned.
            container.Items.TryGetValue(id, out var target);

            return target;
        }

        public async Task InvalidateAsync(string parentId, params string[] ids)
        {
            // Null or empty ids return at once, without touching the cache or raising Changed.
            if (ids == null || !ids.Any())
            {
                return;
            }

            try
            {
                await _semaphoreSlim.WaitAsync();

                var container = await GetContainerAsync(parentId);
                var items = new Dictionary<string, T>(container.Items);
                foreach (var id in ids)
                {
                    if (items.ContainsKey(id))
                    {
                        items.Remove(id);
                    }
                }
                container.Items = items;

                await SetContainerAsync(container);
            }
            finally
            {
                _semaphoreSlim.Release();
                // Changed is raised after the lock is released, and it is raised even when the
                // write threw.
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public async Task SetAsync(string parentId, string id, T record)
        {
            try
            {
                await _semaphoreSlim.WaitAsync();

                var container = await GetContainerAsync(parentId);
                container.Items = new Dictionary<string, T>(container.Items) { [id] = record };

                await SetContainerAsync(container);
            }
            finally
            {
                _semaphoreSlim.Release();
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public async Task SetMultipleAsync(string parentId, IDictionary<string, T> records)
        {
            try
            {
                await _semaphoreSlim.WaitAsync();

                var container = await GetContainerAsync(parentId);
                // This replaces the whole group rather than merging, so ids absent from records
                // are dropped. A Dictionary argument is used as is; any other IDictionary is
                // copied.
                container.Items = records as Dictionary<string, T> ?? records.ToDictionary(x => x.Key, x => x.Value);

                await SetContainerAsync(container);
            }
            finally
            {
                _semaphoreSlim.Release();
                Changed?.Invoke(this, EventArgs.Empty);
            }

        }

        public async Task SetManyAsync(string parentId, IDictionary<string, T> records)
        {
            try
            {
                await _semaphoreSlim.WaitAsync();

                var container = await GetContainerAsync(parentId);
                // Merges into a copy: for example, stored {a:1, b:2} with records {b:3, c:4} gives
                // {a:1, b:3, c:4}. A null records leaves the items unchanged, but the container is
                // still written.
                var items = container.Items == null ? new Dictionary<string, T>() : new Dictionary<string, T>(container.Items);

                records ??= new Dictionary<string, T>();
                foreach (var (key, values) in records)
                {
                    items[key] = values;
                }
                container.Items = items;

                await SetContainerAsync(container);
            }
            finally
            {
                _semaphoreSlim.Release();
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        private async Task SetContainerAsync(AkavacheUserRepositoryParentContainer container)
        {
            string hashed = GetParentKey(container.ParentId);
            await _cacheService.InsertObject(hashed, container);
        }

        private async Task<AkavacheUserRepositoryParentContainer> GetContainerAsync(string parentId)
        {
            string hashed = GetParentKey(parentId);
            var container = await _cacheService.GetObject<AkavacheUserRepositoryParentContainer>(hashed);
            return container ?? AkavacheUserRepositoryParentContainer.GetEmpty(parentId);
        }

        private string GetParentKey(string parentId)
        {
            // Upper-casing makes parent ids that differ only in case, such as "ab" and "AB", share
            // one entry, under Logger.Storage.<type name>.AB.
            return $"{CachePrefix}.{parentId.ToUpper()}";
        }

        public class AkavacheUserRepositoryParentContainer
        {
            /// <summary>
            /// Holds one cached empty container per parent id, shared by all callers of GetEmpty
            /// and guarded by _emptyLock.
            /// </summary>
            private static Dictionary<string, AkavacheUserRepositoryParentContainer> _empty =
                new Dictionary<string, AkavacheUserRepositoryParentContainer>();
            private static readonly object _emptyLock = new object();
            public string ParentId { get; set; }

            public static AkavacheUserRepositoryParentContainer GetEmpty(string? parentId)
            {
                parentId ??= string.Empty;

                lock (_emptyLock)
                {
                    // A cached container that has items is replaced. Writes assign Items on the
                    // very container GetEmpty returned, so after the first write to a new group
                    // the cached one is no longer empty.
                    if (!_empty.TryGetValue(parentId, out var container) || container.Items.Count > 0)
                    {
                        return _empty[parentId] = new AkavacheUserRepositoryParentContainer
                        {
                            ParentId = parentId
                        };
                    }

                    return _empty[parentId];
                }
            }

            public Dictionary<string, T> Items { get; set; } = new Dictionary<string, T>();
        }
    }
}
