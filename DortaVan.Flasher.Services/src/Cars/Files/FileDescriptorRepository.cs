/*
 * Keeps a collection of file descriptors per car fingerprint in the cache service. Insert and
 * delete are read-modify-write steps. Each loads the fingerprint's whole collection, changes it in
 * memory and writes the whole collection back under the same key.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Cache;
using DortaVan.Files;
using NLog;

namespace DortaVan.Flasher.Services.Cars.Files
{
    public class FileDescriptorRepository : IFileDescriptorRepository
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Format pattern for the cache key; fingerprint "abc" maps to "files.car.abc".
        /// </summary>
        private const string CarFilesCacheKey = "files.car.{0}";
        private readonly ICacheService _cacheService;
        private readonly ICarDirectoryPathFactory _directoryPathFactory;
        
        public FileDescriptorRepository(ICacheService cacheService, ICarDirectoryPathFactory directoryPathFactory)
        {
            _cacheService = cacheService;
            _directoryPathFactory = directoryPathFactory;
        }

        public async Task InsertFileDescriptorAsync(string vin, string fingerprint, byte[] data, FileDescriptor fileDescriptor)
        {
            var descriptors = await GetDescriptors(fingerprint);
            // The collection's Insert receives the VIN, file bytes and directory path factory;
            // this method itself writes only the collection back to the cache.
            descriptors.Insert(vin, fileDescriptor, data, _directoryPathFactory);
            await SetDescriptors(fingerprint, descriptors);
        }

        public async Task<FileDescriptorCollection> GetDescriptors(string fingerprint)
        {
            var cacheKey = string.Format(CarFilesCacheKey, fingerprint);
            // A missing cache entry yields a new empty collection, so Insert and Delete always
            // have a collection to change and callers never get null.
            return await _cacheService.GetObject<FileDescriptorCollection>(cacheKey) ?? new FileDescriptorCollection(new List<FileDescriptor>());
        }

        public async Task DeleteDescriptorAsync(string fingerprint, int id, FileType type)
        {
            var descriptors = await GetDescriptors(fingerprint);
            descriptors.Delete(id, type);
            await SetDescriptors(fingerprint, descriptors);
        }

        private async Task SetDescriptors(string fingerprint, FileDescriptorCollection fileDescriptors)
        {
            // Logs the collection's ToString state before writing it; a null collection logs as
            // null.
            Logger.Info("Saving file descriptors, State: [{state}]", fileDescriptors?.ToString());
            var cacheKey = string.Format(CarFilesCacheKey, fingerprint);
            await _cacheService.InsertObject(cacheKey, fileDescriptors);
        }
    }
}
