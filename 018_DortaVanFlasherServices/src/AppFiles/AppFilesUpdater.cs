using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using NLog;

namespace DortaVan.Flasher.Services.AppFiles {
    /// <summary>
    /// Downloads the app files the backend lists (by AppFileType name) that are missing or changed
    /// and hands each to its provider.
    /// </summary>
    public class AppFilesUpdater : IAppFilesUpdater {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEnumerable<IAppFileProvider> _providers;
        private readonly IFileDescriptorRepository _repository;
        private readonly IFileDownloader _fileDownloader;

        public AppFilesUpdater(IEnumerable<IAppFileProvider> providers, IFileDescriptorRepository repository, IFileDownloader fileDownloader) {
            _providers = providers;
            _repository = repository;
            _fileDownloader = fileDownloader;
        }

        public async Task UpdateAsync(List<AppFileDto> appFiles) {
            var stored = await _repository.GetDescriptors(BaseAppFileProvider.FakeFingeprint);
            foreach (var appFile in appFiles) {
                if (!Enum.TryParse<AppFileType>(appFile.Type, out var type)) {
                    Logger.Warn("Unknown app file type {type}", appFile.Type);
                    continue;
                }
                var provider = _providers.FirstOrDefault(p => p.AppFileType == type);
                // CanRead blocks on the cache; off the calling (main) thread, whose context the cache resumes on.
                if (provider == null || await Task.Run(provider.CanRead) && stored.Any(d => d.Type == FileType.APP_FILE && d.Id == appFile.Id && d.Md5 == appFile.Md5))
                    continue;
                var (descriptor, data) = await _fileDownloader.Download(BaseAppFileProvider.FakeFingeprint, appFile.Id, FileType.APP_FILE);
                if (descriptor == null) {
                    Logger.Warn("App file {id} ({type}) could not be downloaded", appFile.Id, type);
                    continue;
                }
                await provider.StoreAsync(descriptor, data);
            }
        }
    }
}
