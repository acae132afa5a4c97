using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.AppContext;
using Newtonsoft.Json;
using NLog;

namespace DortaVan.Flasher.Client.Spoolstreet
{
    /// <summary>
    /// Posts a log file as multipart form data (part "file") to api/v1/logs on the Spoolstreet address
    /// of the app's settings, with the API key in the X-API-Key header. Spoolstreet answers every
    /// request, refused ones included, with a JSON upload response.
    /// </summary>
    public class SpoolstreetClient : ISpoolstreetClient
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IAppContext _appContext;

        public SpoolstreetClient(IHttpClientFactory httpClientFactory, IAppContext appContext)
        {
            _httpClientFactory = httpClientFactory;
            _appContext = appContext;
        }

        public async Task<SpoolstreetUploadResponse> UploadFileAsync(string apiKey, string filePath)
        {
            using var client = _httpClientFactory.CreateBackendClient(_appContext.GetSpoolstreetUrl(), Timeout);
            var file = new ByteArrayContent(await File.ReadAllBytesAsync(filePath));
            file.Headers.ContentType = new MediaTypeHeaderValue("text/csv");
            using var request = new HttpRequestMessage(HttpMethod.Post, "api/v1/logs")
            {
                Content = new MultipartFormDataContent { { file, "file", Path.GetFileName(filePath) } }
            };
            if (!string.IsNullOrEmpty(apiKey))
            {
                request.Headers.Add("X-API-Key", apiKey);
            }

            using var response = await client.SendAsync(request);
            var json = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                Logger.Warn("Spoolstreet refused the upload with {Status}: {Body}", (int)response.StatusCode, json);
            }

            return JsonConvert.DeserializeObject<SpoolstreetUploadResponse>(json);
        }
    }
}
