/*
 * Contract for listing, inserting and deleting file descriptors by fingerprint; inserting also
 * takes a vin and raw data.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars.Files {
    public interface IFileDescriptorRepository {
        Task<FileDescriptorCollection> GetDescriptors(string fingerprint);

        Task InsertFileDescriptorAsync(string vin, string fingerprint, byte[] data, FileDescriptor fileDescriptor);

        Task DeleteDescriptorAsync(string fingerprint, int id, FileType type);
    }
}
