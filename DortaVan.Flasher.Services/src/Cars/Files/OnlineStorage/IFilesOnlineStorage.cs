using DortaVan.Flasher.Client.Backend.Client.Contract;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars.Files.OnlineStorage
{
    public interface IFilesOnlineStorage
    {
        /// <summary>
        /// Both downloads take the same fingerprint and map id pair. The key is fetched separately
        /// and synchronously.
        /// </summary>
        Task<MapDownloadResponse> DownloadMap(string fingerprint, int mapId);
        Task<MapDownloadResponse> DownloadChangeset(string fingerprint, int mapId);
        string GetCarDecryptionKey(string fingerprint, int mapId);
        /// <summary>Downloads a file of any type (stock map, changeset, custom map, custom code changeset, app file).</summary>
        Task<MapDownloadResponse> Download(FileType fileType, string fingerprint, int mapId);
    }
}
