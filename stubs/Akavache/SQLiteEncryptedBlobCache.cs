// Stands in for Akavache.Sqlite3's SQLiteEncryptedBlobCache: bytes by key in one table of a SQLite file
// (Microsoft.Data.Sqlite), passed through the IEncryptionProvider on the way in and out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Microsoft.Data.Sqlite;

namespace Akavache.Sqlite3
{
    public class SQLiteEncryptedBlobCache : IBlobCache
    {
        private readonly string _connectionString;
        private readonly IEncryptionProvider _encryptionProvider;

        public SQLiteEncryptedBlobCache(string databaseFile, IEncryptionProvider encryptionProvider)
        {
            _connectionString = new SqliteConnectionStringBuilder { DataSource = databaseFile }.ToString();
            _encryptionProvider = encryptionProvider;
            Run("CREATE TABLE IF NOT EXISTS CacheElement (Key TEXT PRIMARY KEY, Value BLOB NOT NULL)", command => command.ExecuteNonQuery());
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return Observable.Start(() => Run("SELECT Key FROM CacheElement", command =>
            {
                var keys = new List<string>();
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    keys.Add(reader.GetString(0));
                }

                return (IEnumerable<string>)keys;
            }));
        }

        public IObservable<IDictionary<string, byte[]>> Get(IEnumerable<string> keys)
        {
            var keyList = keys.ToList();
            return Observable.Start(() => Run("SELECT Value FROM CacheElement WHERE Key = $key", command =>
            {
                var key = command.Parameters.Add("$key", SqliteType.Text);
                IDictionary<string, byte[]> found = new Dictionary<string, byte[]>();
                foreach (var k in keyList)
                {
                    key.Value = k;
                    if (command.ExecuteScalar() is byte[] block)
                    {
                        found[k] = _encryptionProvider.DecryptBlock(block).Wait();
                    }
                }

                return found;
            }));
        }

        public IObservable<Unit> Insert(IDictionary<string, byte[]> keyValuePairs)
        {
            var pairs = keyValuePairs.ToList();
            return Observable.Start(() => Run("INSERT OR REPLACE INTO CacheElement (Key, Value) VALUES ($key, $value)", command =>
            {
                var key = command.Parameters.Add("$key", SqliteType.Text);
                var value = command.Parameters.Add("$value", SqliteType.Blob);
                foreach (var pair in pairs)
                {
                    key.Value = pair.Key;
                    value.Value = _encryptionProvider.EncryptBlock(pair.Value).Wait();
                    command.ExecuteNonQuery();
                }

                return Unit.Default;
            }));
        }

        public IObservable<Unit> Invalidate(IEnumerable<string> keys)
        {
            var keyList = keys.ToList();
            return Observable.Start(() => Run("DELETE FROM CacheElement WHERE Key = $key", command =>
            {
                var key = command.Parameters.Add("$key", SqliteType.Text);
                foreach (var k in keyList)
                {
                    key.Value = k;
                    command.ExecuteNonQuery();
                }

                return Unit.Default;
            }));
        }

        /// <summary>
        /// One connection and transaction per call, so every call is stored when it completes.
        /// </summary>
        private T Run<T>(string sql, Func<SqliteCommand, T> work)
        {
            using var connection = new SqliteConnection(_connectionString);
            connection.Open();
            using var transaction = connection.BeginTransaction();
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = sql;
            var result = work(command);
            transaction.Commit();
            return result;
        }
    }
}
