// Stands in for Akavache's IBlobCache, IEncryptionProvider, BlobCache and Registrations (the members DortaVan.Cache calls).
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Akavache
{
    /// <summary>
    /// Bytes by key; objects go through the JsonSerializationMixin and BulkOperationsMixin extensions.
    /// </summary>
    public interface IBlobCache
    {
        IObservable<IEnumerable<string>> GetAllKeys();

        /// <summary>
        /// Only the keys found are in the result, in the order asked.
        /// </summary>
        IObservable<IDictionary<string, byte[]>> Get(IEnumerable<string> keys);

        /// <summary>
        /// Overwrites the keys that exist.
        /// </summary>
        IObservable<Unit> Insert(IDictionary<string, byte[]> keyValuePairs);

        /// <summary>
        /// Missing keys are ignored.
        /// </summary>
        IObservable<Unit> Invalidate(IEnumerable<string> keys);
    }

    /// <summary>
    /// Applied to every block the SQLite cache writes and reads.
    /// </summary>
    public interface IEncryptionProvider
    {
        IObservable<byte[]> EncryptBlock(byte[] block);

        IObservable<byte[]> DecryptBlock(byte[] block);
    }

    public static class BlobCache
    {
        /// <summary>
        /// Kind given to the DateTimes of stored objects; null keeps the kind they had.
        /// </summary>
        public static DateTimeKind? ForcedDateTimeKind { get; set; }
    }

    public static class Registrations
    {
        /// <summary>
        /// Runs the SQLite set-up. The application name only places Akavache's own default caches,
        /// which are not used here.
        /// </summary>
        public static void Start(string applicationName, Action initializeSqlite)
        {
            initializeSqlite?.Invoke();
        }
    }
}
