/*
 * Builds Akavache blob caches: a plain in-memory one, and a SQLite one whose database path and
 * block encryption come from the two injected providers. The constructor performs global setup,
 * including SQLite native initialization inside Registrations.Start, so an instance must be
 * constructed before either cache is created.
 */
using System;
using DortaVan.Cache.Core.Encryption;
using Akavache;
using Akavache.Sqlite3;
using SQLitePCL;

namespace DortaVan.Cache.Core
{
    public class AkavacheCacheServiceFactory
    {
        private readonly IAkavacheDatabasePathProvider _akavacheDatabasePathProvider;
        private readonly IEncryptionProvider _encryptionProvider;

        public AkavacheCacheServiceFactory(IAkavacheDatabasePathProvider akavacheDatabasePathProvider, IEncryptionProvider encryptionProvider)
        {
            _akavacheDatabasePathProvider = akavacheDatabasePathProvider;
            _encryptionProvider = encryptionProvider;
            
            // This is a global static, so it applies to every blob cache in the process and not
            // only to those made here.
            BlobCache.ForcedDateTimeKind = DateTimeKind.Utc;
            Registrations.Start("dortavan", () =>
            {
                Batteries_V2.Init();
            });
        }

        /// <summary>
        /// Values are kept serialized, so each read gives the caller its own copy.
        /// </summary>
        public IBlobCache CreateInMemoryCache()
        {
            return new InMemoryBlobCache();
        }

        public IBlobCache CreateSqliteCache()
        {
            return new SQLiteEncryptedBlobCache(_akavacheDatabasePathProvider.GetDatabasePath(), _encryptionProvider);
        }
    }
}
