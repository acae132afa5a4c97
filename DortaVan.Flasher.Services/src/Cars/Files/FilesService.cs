using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Storage.Changesets;
using DortaVan.Files;
using NLog;

namespace DortaVan.Flasher.Services.Cars.Files
{
    /// <summary>
    /// The downloaded files of each car: descriptors by fingerprint, contents in the VIN's maps
    /// folder, decrypted on read.
    /// </summary>
    public class FilesService : IFilesService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IFileDescriptorRepository _repository;
        private readonly IFileDownloader _fileDownloader;
        private readonly IFileDecryptor _fileDecryptor;
        private readonly ICarDirectoryPathFactory _directoryPathFactory;
        private readonly ICarsService _carsService;

        public FilesService(IFileDescriptorRepository repository, IFileDownloader fileDownloader, IFileDecryptor fileDecryptor,
            ICarDirectoryPathFactory directoryPathFactory, ICarsService carsService)
        {
            _repository = repository;
            _fileDownloader = fileDownloader;
            _fileDecryptor = fileDecryptor;
            _directoryPathFactory = directoryPathFactory;
            _carsService = carsService;
        }

        public async Task<IReadOnlyList<FileDescriptor>> GetFileDescriptorsAsync(string fingerprint) =>
            (await _repository.GetDescriptors(fingerprint)).ToList();

        public async Task InsertFileDescriptorAsync(string fingerprint, byte[] data, FileDescriptor fileDescriptor) =>
            await _repository.InsertFileDescriptorAsync(await GetVin(fingerprint), fingerprint, data, fileDescriptor);

        /// <summary>Removes every descriptor with this id (and its file).</summary>
        public async Task DeleteDescriptorAsync(string fingerprint, int fileDescriptorId)
        {
            foreach (var descriptor in (await _repository.GetDescriptors(fingerprint)).Where(x => x.Id == fileDescriptorId).ToList())
            {
                var path = descriptor.GetFilePath(_directoryPathFactory);
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
                await _repository.DeleteDescriptorAsync(fingerprint, descriptor.Id, descriptor.Type);
            }
        }

        public async Task<IReadOnlyList<FileDescriptor>> DownloadFiles(string fingerprint, StockMap stockMap, IEnumerable<Changeset> changesets, IEnumerable<CustomMap> customMaps) =>
            await DownloadFiles(await GetVin(fingerprint), fingerprint, stockMap, changesets, customMaps, Enumerable.Empty<CustomCodeChangeset>());

        public async Task<IReadOnlyList<FileDescriptor>> DownloadFiles(string vin, string fingerprint, StockMap stockMap,
            IEnumerable<Changeset> changesets, IEnumerable<CustomMap> customMaps, IEnumerable<CustomCodeChangeset> customCodeChangesets)
        {
            var wanted = new List<(int Id, string Md5, FileType Type)>();
            if (stockMap != null)
                wanted.Add((stockMap.Id, stockMap.Md5, FileType.STOCK));
            wanted.AddRange((changesets ?? Enumerable.Empty<Changeset>()).Select(x => (x.Id, x.Md5, FileType.CHANGESET)));
            wanted.AddRange((customMaps ?? Enumerable.Empty<CustomMap>()).Select(x => (x.Id, x.Md5, FileType.USER_CUSTOM)));
            wanted.AddRange((customCodeChangesets ?? Enumerable.Empty<CustomCodeChangeset>()).Select(x => (x.Id, x.Md5, FileType.CUSTOM_CODE_CHANGESET)));

            var stored = await _repository.GetDescriptors(fingerprint);
            var downloaded = new List<FileDescriptor>();
            foreach (var file in wanted)
            {
                var present = stored.FirstOrDefault(x => x.Id == file.Id && x.Type == file.Type);
                if (present != null && present.Md5 == file.Md5 && present.Exists(vin, _directoryPathFactory))
                    continue;

                var (descriptor, data) = await _fileDownloader.Download(fingerprint, file.Id, file.Type);
                if (descriptor == null)
                {
                    Logger.Warn("File {id}/{type} of {fingerprint} could not be downloaded", file.Id, file.Type, fingerprint);
                    continue;
                }
                await _repository.InsertFileDescriptorAsync(vin, fingerprint, data, descriptor);
                downloaded.Add(descriptor);
            }
            return downloaded;
        }

        /// <summary>The stock map with the changeset's records applied.</summary>
        public async Task<byte[]> Combine(string fingerprint, StockMap stockMap, Changeset changeset)
        {
            var vin = await GetVin(fingerprint);
            var data = await GetData(vin, fingerprint, stockMap.Id, FileType.STOCK);
            ChangesetApplier.ForOtsChangeset(await GetData(vin, fingerprint, changeset.Id, FileType.CHANGESET)).ApplyTo(data);
            return data;
        }

        public async Task<byte[]> GetData(string fingerprint, StockMap stockMap) => await GetData(await GetVin(fingerprint), fingerprint, stockMap.Id, FileType.STOCK);

        public async Task<byte[]> GetData(string fingerprint, CustomMap customMap) => await GetData(await GetVin(fingerprint), fingerprint, customMap.Id, FileType.USER_CUSTOM);

        public async Task<byte[]> GetData(string fingerprint, Changeset changeset) => await GetData(await GetVin(fingerprint), fingerprint, changeset.Id, FileType.CHANGESET);

        public Task<byte[]> GetData(string vin, string fingerprint, CustomCodeChangeset customCodeChangeset) =>
            GetData(vin, fingerprint, customCodeChangeset.Id, FileType.CUSTOM_CODE_CHANGESET);

        public async Task<bool> Exists(string fingerprint, StockMap stockMap) => stockMap != null && await Exists(await GetVin(fingerprint), fingerprint, stockMap.Id, FileType.STOCK);

        public async Task<bool> Exists(string fingerprint, Changeset stockMap) => await Exists(await GetVin(fingerprint), fingerprint, stockMap.Id, FileType.CHANGESET);

        public Task<bool> Exists(string vin, string fingerprint, StockMap stockMap) =>
            stockMap == null ? Task.FromResult(false) : Exists(vin, fingerprint, stockMap.Id, FileType.STOCK);

        public Task<bool> Exists(string vin, string fingerprint, Changeset changeset) => Exists(vin, fingerprint, changeset.Id, FileType.CHANGESET);

        public Task<bool> Exists(string vin, string fingerprint, CustomCodeChangeset customCodeChangeset) =>
            Exists(vin, fingerprint, customCodeChangeset.Id, FileType.CUSTOM_CODE_CHANGESET);

        private async Task<bool> Exists(string vin, string fingerprint, int id, FileType type)
        {
            var descriptor = (await _repository.GetDescriptors(fingerprint)).FirstOrDefault(x => x.Id == id && x.Type == type);
            return descriptor != null && descriptor.Exists(vin, _directoryPathFactory);
        }

        private async Task<byte[]> GetData(string vin, string fingerprint, int id, FileType type)
        {
            var descriptor = (await _repository.GetDescriptors(fingerprint)).FirstOrDefault(x => x.Id == id && x.Type == type);
            if (descriptor == null || !descriptor.Exists(vin, _directoryPathFactory))
                throw new InvalidOperationException($"File {id}/{type} of car {fingerprint} is not downloaded");
            return await _fileDecryptor.Decrypt(descriptor) ?? throw new InvalidOperationException($"File {descriptor} could not be decrypted");
        }

        private async Task<string> GetVin(string fingerprint) =>
            (await _carsService.GetCarById(fingerprint))?.VIN ?? throw new InvalidOperationException($"No car {fingerprint} stored");
    }
}
