/*
 * Downloads a file by fingerprint, map ID and type, returning its descriptor together with its
 * bytes.
 */
using DortaVan.Flasher.Services.Cars.Files;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars
{
    public interface IFileDownloader
    {
        Task<(FileDescriptor map, byte[] mapData)> Download(string fingerprint, int mapId, FileType fileType);
    }
}
