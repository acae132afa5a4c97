/*
 * Fetches a file from online storage by fingerprint, map id and file type, and pairs its
 * descriptor with the raw bytes. Download hands off to DownloadFileFromStorage, which runs the
 * work on the thread pool and creates a storage service for each call. GetResult then builds the
 * descriptor from the response. Any exception is logged and turned into a default tuple, and a
 * null response gives the same result, so callers get (null, null) rather than an exception.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.Files.OnlineStorage;
using NLog;

namespace DortaVan.Flasher.Services.Cars
{
    public class FileDownloader : IFileDownloader
    {
        private readonly IFilesOnlineStorageFactory _filesOnlineStorageFactory;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public FileDownloader(IFilesOnlineStorageFactory filesOnlineStorageFactory)
        {
            _filesOnlineStorageFactory = filesOnlineStorageFactory;
        }

        public async Task<(FileDescriptor map, byte[] mapData)> Download(string fingerprint, int mapId, FileType fileType)
        {
            return await DownloadFileFromStorage(fingerprint, mapId, fileType);
        }

        private Task<(FileDescriptor map, byte[] mapData)> DownloadFileFromStorage(string fingerprint, int mapId, FileType fileType)
        {
            // The download and its error handling run on a thread-pool thread, and the returned
            // task completes with the tuple.
            return Task.Run(async () =>
            {
                try
                {
                    // A new storage service is created for each download and passed to the
                    // descriptor along with the response.
                    var carMapStorageService = _filesOnlineStorageFactory.Create();

                    Logger.Info("Downloading file with {mapId}/{fingerprint}/{fileType}", mapId,fingerprint,fileType);
                    var map = await carMapStorageService.Download(fileType, fingerprint, mapId);

                    return GetResult(fingerprint, fileType, map, carMapStorageService);
                }
                catch (System.Exception e)
                {
                    Logger.Error(e, "Downloading file with {mapId}/{fingerprint}/{fileType} error", mapId, fingerprint, fileType);
                    // The default tuple has both the descriptor and the data set to null.
                    return default;
                }
            });
        }

        private (FileDescriptor map, byte[] mapData) GetResult(string fingerprint, FileType fileType, MapDownloadResponse map, IFilesOnlineStorage carMapStorageService)
        {
            // A null response yields the same (null, null) tuple as a failed download.
            if (map != null)
            {
                return (FileDescriptor.FromDto(map, fileType, fingerprint, carMapStorageService), map.Data);
            }

            return default;
        }
    }
}
