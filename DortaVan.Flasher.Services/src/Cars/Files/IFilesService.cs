/*
 * Declares the store of car files, keyed by fingerprint. It lists, inserts and deletes file
 * descriptors, and downloads the stock map, changesets and custom maps. It also reads a file's
 * bytes, combines a stock map with a changeset, and checks whether a file is present. A second
 * group of overloads also takes the VIN, and custom code changesets are reachable only through
 * them.
 */
using DortaVan.Flasher.Services.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars.Files
{
    public interface IFilesService
    {
        Task<IReadOnlyList<FileDescriptor>> GetFileDescriptorsAsync(string fingerprint);
        Task InsertFileDescriptorAsync(string fingerprint, byte[] data, FileDescriptor fileDescriptor);
        Task DeleteDescriptorAsync(string fingerprint, int fileDescriptorId);
        Task<IReadOnlyList<FileDescriptor>> DownloadFiles(
            string fingerprint, StockMap stockMap, IEnumerable<Changeset> changesets, IEnumerable<CustomMap> customMaps);
        /// <summary>
        /// Returns one byte array built from both the stock map and the changeset; how they are
        /// combined is up to the implementation.
        /// </summary>
        Task<byte[]> Combine(string fingerprint, StockMap stockMap, Changeset changeset);
        Task<byte[]> GetData(string fingerprint, StockMap stockMap);
        Task<byte[]> GetData(string fingerprint, CustomMap customMap);
        Task<byte[]> GetData(string fingerprint, Changeset changeset); 
        
        Task<bool> Exists(string fingerprint, StockMap stockMap);
        /// <summary>
        /// Checks a changeset, since the parameter type is Changeset whatever its name says.
        /// </summary>
        Task<bool> Exists(string fingerprint, Changeset stockMap);

        /// <summary>
        /// The files of a car lie in its VIN's folder; these overloads take the VIN with the
        /// fingerprint. Only files missing or changed (other MD5) are downloaded.
        /// </summary>
        Task<IReadOnlyList<FileDescriptor>> DownloadFiles(string vin, string fingerprint, StockMap stockMap,
            IEnumerable<Changeset> changesets, IEnumerable<CustomMap> customMaps, IEnumerable<CustomCodeChangeset> customCodeChangesets);
        Task<bool> Exists(string vin, string fingerprint, StockMap stockMap);
        Task<bool> Exists(string vin, string fingerprint, Changeset changeset);
        Task<bool> Exists(string vin, string fingerprint, CustomCodeChangeset customCodeChangeset);
        Task<byte[]> GetData(string vin, string fingerprint, CustomCodeChangeset customCodeChangeset);
    }
}
