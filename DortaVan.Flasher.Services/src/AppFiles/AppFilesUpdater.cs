using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using NLog;

namespace DortaVan.Flasher.Services.AppFiles {
    /// <summary>
    /// Downloads the app files the backend lists (by AppFileType name) that are missing or changed
    /// and hands each to its provider; a new logger template is read again at once (where the logger is registered).
    /// </summary>
    public class AppFilesUpdater : IAppFilesUpdater {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEnumerable<IAppFileProvider> _providers;
        private readonly IFileDescriptorRepository _repository;
        private readonly IFileDownloader _fileDownloader;
        private readonly IEnumerable<ITemplateFileRepository> _loggerTemplates;

        public AppFilesUpdater(IEnumerable<IAppFileProvider> providers, IFileDescriptorRepository repository, IFileDownloader fileDownloader,
            IEnumerable<ITemplateFileRepository> loggerTemplates) {
            _providers = providers;
            _repository = repository;
            _fileDownloader = fileDownloader;
            _loggerTemplates = loggerTemplates;
        }

        public async Task UpdateAsync(List<AppFileDto> appFiles) {
            var stored = await _repository.GetDescriptors(BaseAppFileProvider.FakeFingeprint);
            foreach (var appFile in appFiles) {
                if (!Enum.TryParse<AppFileType>(appFile.Type, out var type)) {
                    Logger.Warn("Unknown app file type {type}", appFile.Type);
                    continue;
                }
                var provider = _providers.FirstOrDefault(p => p.AppFileType == type);
                if (provider == null || provider.CanRead() && stored.Any(d => d.Type == FileType.APP_FILE && d.Id == appFile.Id && d.Md5 == appFile.Md5))
                    continue;
                var (descriptor, data) = await _fileDownloader.Download(BaseAppFileProvider.FakeFingeprint, appFile.Id, FileType.APP_FILE);
                if (descriptor == null) {
                    Logger.Warn("App file {id} ({type}) could not be downloaded", appFile.Id, type);
                    continue;
                }
                await provider.StoreAsync(descriptor, data);
                if (type == AppFileType.LoggerParamsDefinitions)
                    foreach (var templates in _loggerTemplates)
                        await templates.InitializeAsync();
            }
        }
    }
}
