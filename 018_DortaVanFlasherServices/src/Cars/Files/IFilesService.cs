using DortaVan.Flasher.Services.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars.Files
{
    /// <summary>
    /// All files are scoped by car fingerprint.
    /// </summary>
    public interface IFilesService
    {
        Task<IReadOnlyList<FileDescriptor>> GetFileDescriptorsAsync(string fingerprint);
        Task InsertFileDescriptorAsync(string fingerprint, byte[] data, FileDescriptor fileDescriptor);
        Task DeleteDescriptorAsync(string fingerprint, int fileDescriptorId);
        /// <summary>
        /// Downloads the stock map, changesets and custom maps in one call and returns the
        /// descriptors of the stored files.
        /// </summary>
        Task<IReadOnlyList<FileDescriptor>> DownloadFiles(
            string fingerprint, StockMap stockMap, IEnumerable<Changeset> changesets, IEnumerable<CustomMap> customMaps);
        /// <summary>
        /// Applies a changeset to the stock map and returns the combined image bytes.
        /// </summary>
        Task<byte[]> Combine(string fingerprint, StockMap stockMap, Changeset changeset);
        Task<byte[]> GetData(string fingerprint, StockMap stockMap);
        Task<byte[]> GetData(string fingerprint, CustomMap customMap);
        Task<byte[]> GetData(string fingerprint, Changeset changeset); 
        
        Task<bool> Exists(string fingerprint, StockMap stockMap);
        /// <summary>
        /// The parameter is named stockMap but takes a Changeset. It checks the changeset's file.
        /// </summary>
        Task<bool> Exists(string fingerprint, Changeset stockMap);
    }
}
