using System.Threading.Tasks;

namespace DortaVan.Flasher.Client.Spoolstreet
{
    public interface ISpoolstreetClient
    {
        /// <summary>
        /// Uploads one log file with the given API key; the reply says whether Spoolstreet took it and
        /// where its graph can be viewed.
        /// </summary>
        Task<SpoolstreetUploadResponse> UploadFileAsync(string apiKey, string filePath);
    }
}
