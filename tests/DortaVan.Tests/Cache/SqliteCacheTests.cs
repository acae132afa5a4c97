using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using DortaVan.Cache;
using DortaVan.Cache.Core;
using DortaVan.Cache.Core.Encryption;
using DortaVan.Cache.Repositories;
using Microsoft.Data.Sqlite;
using Xunit;

namespace DortaVan.Tests.Cache
{
    public class SqliteCacheTests : IAkavacheDatabasePathProvider, IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), $"dortavan-cache-{Guid.NewGuid():N}.db");

        public class Record
        {
            public string Name { get; set; }
            public DateTime At { get; set; }
        }

        public string GetDatabasePath() => _path;

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            File.Delete(_path);
        }

        /// <summary>
        /// Built as DortaVan.Flasher.Services' ServicesModule builds it; every call opens the file anew with an empty memory level.
        /// </summary>
        private ICacheService Open()
        {
            var factory = new AkavacheCacheServiceFactory(this, new EncryptionProvider());
            return new InMemoryAndSqliteCacheService(
                new AkavacheCacheService(factory.CreateInMemoryCache()),
                new AkavacheCacheService(factory.CreateSqliteCache()));
        }

        [Fact]
        public async Task ObjectsSurviveReopeningTheFile()
        {
            var at = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Local);
            await Open().InsertObject("user", new Record { Name = "u", At = at });
            await Open().InsertObjects(new Dictionary<string, Record> { ["x"] = new Record { Name = "x" }, ["y"] = new Record { Name = "y" } });

            var cache = Open();
            var user = await cache.GetObject<Record>("user");
            Assert.Equal("u", user.Name);
            Assert.Equal(DateTimeKind.Utc, user.At.Kind);
            Assert.Equal(at.ToUniversalTime(), user.At);
            Assert.Equal(new[] { "y" }, (await cache.GetObjectsWithKeys<Record>(new[] { "y", "missing" })).Keys);
            Assert.Equal(new[] { "user", "x", "y" }, (await cache.GetAllKeys()).OrderBy(k => k));
        }

        [Fact]
        public async Task BlocksInTheFileGoThroughTheEncryptionProvider()
        {
            await Open().InsertObject("secret", "plain-value");

            using var connection = new SqliteConnection($"Data Source={_path}");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = "SELECT Value FROM CacheElement";
            var block = (byte[])command.ExecuteScalar();

            Assert.DoesNotContain("plain-value", Encoding.UTF8.GetString(block));
            Assert.Equal("\"plain-value\"", Encoding.UTF8.GetString(await new EncryptionProvider().DecryptBlock(block)));
        }

        [Fact]
        public async Task InvalidatedKeysAreGoneFromBothLevels()
        {
            var cache = Open();
            await cache.InsertObjects(new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" });
            await cache.InvalidateObjects<string>(new[] { "a", "missing" });

            Assert.Null(await cache.GetObject<string>("a"));
            var reopened = Open();
            Assert.Null(await reopened.GetObject<string>("a"));
            Assert.Equal("2", await reopened.GetObject<string>("b"));
        }

        [Fact]
        public async Task ValueTypeStoredOnlyInTheFileIsRead()
        {
            await Open().InsertObject("flag", true);

            Assert.True(await Open().GetObject<bool>("flag"));
        }

        [Fact]
        public async Task RepositoryKeepsRecordsPerParentAcrossReopen()
        {
            await new AkavacheRepository<Record>(Open()).SetManyAsync("wba1", new Dictionary<string, Record> { ["a"] = new Record { Name = "a" }, ["b"] = new Record { Name = "b" } });
            await new AkavacheRepository<Record>(Open()).InvalidateAsync("wba1", "a");

            var repository = new AkavacheRepository<Record>(Open());
            Assert.Equal(new[] { "b" }, (await repository.GetAllAsync("wba1")).Select(r => r.Name));
            Assert.Empty(await repository.GetAllAsync("other"));
        }

        [Fact]
        public async Task HashedRepositoryKeepsHashAndRecordsAcrossReopen()
        {
            await new AkavacheHashedRepository<List<Record>>(Open()).SetRecordsAsync("h1", new List<Record> { new Record { Name = "a" } });

            var repository = new AkavacheHashedRepository<List<Record>>(Open());
            Assert.Equal("h1", await repository.GetStoredItemsHash());
            Assert.Equal("a", Assert.Single(await repository.GetCachedRecords()).Name);
        }
    }
}
