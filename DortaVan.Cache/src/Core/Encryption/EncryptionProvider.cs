/*
 * Supplies Akavache with block encryption. Each block passes through one AesEncryptor (256-bit
 * key, 10000 iterations) under a single password built once in the static initializer. The result
 * is wrapped in an already-completed observable, and the work runs synchronously before that
 * observable is returned.
 */
using System;
using System.Linq;
using Akavache;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Text;

namespace DortaVan.Cache.Core.Encryption
{
    public class EncryptionProvider : IEncryptionProvider
    {
        private static readonly string[] Salt = { "KEYPART1", "KEYPART2", "KEYPART3", "KEYPART4", "KEYPART5" };
        private readonly AesEncryptor _encryptor = new AesEncryptor(256, 10000, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
        /// <summary>
        /// Declared after Salt so that field is already set when GetKey runs, because static
        /// initializers run in textual order.
        /// </summary>
        private static readonly string Key = GetKey();

        private static string GetKey()
        {
            var deobfuscatedSaltBase64 = Salt[1] + Salt[4] + Salt[0] + Salt[3] + Salt[2];
            var salt = Convert.FromBase64String(deobfuscatedSaltBase64);
            var key = Encoding.UTF8.GetBytes("xdelete");
            var deobfuscatedKey = salt.Select((b, i) => (byte)(b ^ key[i % key.Length])).ToArray();
            return Encoding.UTF8.GetString(deobfuscatedKey);
        }

        public IObservable<byte[]> DecryptBlock(byte[] block)
        {
            return Observable.Return(_encryptor.Decrypt(block, Key));
        }

        public IObservable<byte[]> EncryptBlock(byte[] block)
        {
            return Observable.Return(_encryptor.Encrypt(block, Key));
        }
    }

}
