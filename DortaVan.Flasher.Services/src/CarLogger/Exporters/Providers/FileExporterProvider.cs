/*
 * Exports logs by passing a local file to the share service, without needing internet. Several
 * selected files are first zipped into one archive in the share folder, while a single file is
 * shared as it is. Nothing is uploaded, so the returned link is null.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Files;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Services.CarLogger.Exporters.Providers
{
    public class FileExporterProvider : BaseExporterProvider, IExporterProvider
    {
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IFilesZipper _filesZipper;
        private readonly IShareService _shareService;

        public ExporterProviderType Type => ExporterProviderType.File;
        public bool MultipleFilesSupported => true;

        public FileExporterProvider(
            IDirectoryPathFactory directoryPathFactory,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            IFilesZipper filesZipper,
            IShareService shareService)
            : base(directoryPathFactory, connectivityStatusAccessor, false, LogManager.GetCurrentClassLogger())
        {
            _directoryPathFactory = directoryPathFactory;
            _filesZipper = filesZipper;
            _shareService = shareService;
        }

        protected override async Task<string> ExportInternal(string vin, params string[] logFileNames)
        {
            string filePath;

            if (logFileNames.Length > 1)
            {
                //zip
                filePath = Path.Combine(_directoryPathFactory.GetSharePath(), "logger-files.zip");
                // Each name is resolved before zipping, so one missing file throws before ZipFiles
                // runs; the archive always has the same name in the share folder.
                var files = logFileNames.Select(s => GetFilePath(vin, s)).ToArray();
                _filesZipper.ZipFiles(files, filePath);
            }
            else
            {
                // At least one name is expected; an empty array throws here.
                filePath = GetFilePath(vin, logFileNames[0]);
            }

            await _shareService.Share(AppResources.Logger_Share_Title, filePath);
            return await Task.FromResult<string>(null);
        }

        /// <summary>
        /// Null means any selection is accepted, including several files.
        /// </summary>
        public string Validate(string[] selectedItems)
        {
            return null;
        }
    }
}
