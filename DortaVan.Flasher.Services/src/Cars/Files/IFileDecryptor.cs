using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars.Files
{
    public interface IFileDecryptor
    {
        /// <summary>
        /// The second overload decrypts caller-supplied bytes instead of loading the map's own
        /// data.
        /// </summary>
        Task<byte[]> Decrypt(FileDescriptor map);
        Task<byte[]> Decrypt(FileDescriptor map, byte[] data);
        /// <summary>Decrypts the stored file with the given key instead of the descriptor's.</summary>
        Task<byte[]> Decrypt(string key, FileDescriptor map);
    }
}
