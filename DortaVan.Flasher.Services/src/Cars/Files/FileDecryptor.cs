using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DortaVan.Files;
using NLog;

namespace DortaVan.Flasher.Services.Cars.Files
{
    /// <summary>
    /// Decrypts stored files: AES-256-CBC, key and IV from PBKDF2 of the key text (the car's VIN
    /// for car files). A wrong key gives null.
    /// </summary>
    public class FileDecryptor : IFileDecryptor
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly AesEncryptor Encryptor = new AesEncryptor(256, 10000, new byte[10]);
        private readonly IDirectoryPathFactory _directoryPathFactory;

        public FileDecryptor(IDirectoryPathFactory directoryPathFactory)
        {
            _directoryPathFactory = directoryPathFactory;
        }

        public Task<byte[]> Decrypt(FileDescriptor map) => Decrypt(map.DecryptionKey, map);

        public async Task<byte[]> Decrypt(string key, FileDescriptor map)
        {
            var data = await File.ReadAllBytesAsync(map.GetFilePath(_directoryPathFactory));
            return Decrypt(map, data, key);
        }

        public Task<byte[]> Decrypt(FileDescriptor map, byte[] data) => Task.FromResult(Decrypt(map, data, map.DecryptionKey));

        /// <summary>
        /// When the plain MD5 is known (it differs from the stored bytes' MD5), the result must
        /// match it.
        /// </summary>
        private static byte[] Decrypt(FileDescriptor map, byte[] data, string key)
        {
            if (!map.IsEncrypted)
                return data;
            byte[] plain;
            try
            {
                plain = Encryptor.Decrypt(data, key ?? string.Empty);
            }
            catch (CryptographicException ex)
            {
                Logger.Warn("File {file} could not be decrypted: {message}", map.Filename, ex.Message);
                return null;
            }
            if (map.Md5 != null && map.Md5 != map.EncryptedFileMd5 && plain.ComputeMd5Hex() != map.Md5.ToLowerInvariant())
            {
                Logger.Warn("File {file} decrypted to other content than its MD5 {md5}", map.Filename, map.Md5);
                return null;
            }
            return plain;
        }
    }
}
