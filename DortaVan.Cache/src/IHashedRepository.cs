using System.Threading.Tasks;

namespace DortaVan.Cache
{
    /// <summary>
    /// Repository that stores its whole record set together with a hash of the remote data.
    /// </summary>
    public interface IHashedRepository<T>
    {
        // get entire list of items
        Task<T?> TryGetCachedRecords();

        // get entire list of items
        Task<T?> GetCachedRecords();

        /// <summary>
        /// Returns the hash last saved by SetRecordsAsync.
        /// </summary>
        Task<string> GetStoredItemsHash();

        // update your stored remote db hash, and your records instantly
        Task SetRecordsAsync(string hash, T records);
    }
}
