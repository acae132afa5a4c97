using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Client.Backend.Client
{
    /// <summary>
    /// Thin wrapper over the REST base: each method maps one backend route to a typed call and
    /// passes the result through unchanged.
    /// </summary>
    public class BackendClient : RestHttpClientBase, IBackendClient
    {
        public BackendClient(IHttpClientFactory httpClientFactory, string url) : base(url, httpClientFactory)
        {
        }

        public async Task<List<FlashHistoryItemDto>> AppendFlashHistory(AppendFlashHistoryRequest request)
        {
            return await PostAsync<List<FlashHistoryItemDto>>("app/api/cars/history/append", request);
        }

        public async Task<string> SaveCodingBackup(SaveCodingBackupRequest request)
        {
            return await PostAsync<string>("app/api/cars/backup", request);
        }

        public async Task<string> SaveCarPicture(SaveCarPictureRequest request)
        {
            return await PostAsync<string>("app/api/cars/picture", request);
        }

        public async Task<List<FlashHistoryItemDto>> GetFlashHistory(string fingerprint)
        {
            return await GetAsync<List<FlashHistoryItemDto>>("app/api/cars/history", 
                new[] { ("fingerprint", fingerprint) });
        }

        public async Task<List<FlashHistoryItemDto>> GetFlashHistory(GetSpecificFlashHistoryRequest request)
        {
            return await PostAsync<List<FlashHistoryItemDto>>("app/api/cars/history/specific", request);
        }

        /// <summary>
        /// The master flag is sent as "yes" or "no", not as a boolean, so the backend's query
        /// parsing must accept those literal words.
        /// </summary>
        public async Task<byte[]> GetCodingBackup(string fingerprint, bool master = true)
        {
            return await GetBytesAsync("app/api/cars/backup", 
                new[] 
                { 
                    ("fingerprint", fingerprint), 
                    ("master", master ? "yes" : "no") 
                });
        }

        public async Task<byte[]> GetCarPicture(string fingerprint)
        {
            return await GetBytesAsync("app/api/cars/picture", new[] { ("fingerprint", fingerprint) });
        }

        public async Task<FeedbackResponse> SendFeedback(FeedbackRequest request)
        {
            return await PostAsync<FeedbackResponse>("app/api/feedback", request);
        }

        /// <summary>
        /// The fingerprint goes into the path without escaping, so characters that are special in a
        /// URL path change the route.
        /// </summary>
        public async Task<GetCarMapsResponse> GetCarMaps(string fingerprint)
        {
            // An empty parameter array is passed because everything the route needs is already in
            // the path.
            return await GetAsync<GetCarMapsResponse>($"app/api/cars/{fingerprint}/maps",
                                    Array.Empty<(string, string)>());
        }

        public async Task<CarInfoResponse> GetCarInfo(CarInfoRequest request)
        {
            return await PostAsync<CarInfoResponse>("app/api/cars/info/v2", request);
        }

        public async Task<CarPurchaseLockDto> SavePurchaseLock(CreatePurchaseLockDto dto)
        {
            return await PostAsync<CarPurchaseLockDto>("app/api/purchases/locks/save", dto);
        }

        public async Task<List<CarPurchaseLockDto>> RestorePurchases(RestoreCarPurchaseLocksDto dto)
        {
            return await PostAsync<List<CarPurchaseLockDto>>("app/api/purchases/locks/restoreall", dto);
        }

        public async Task<CarPurchaseLockDto> Redeem(RedeemPurchaseDto dto)
        {
            return await PostAsync<CarPurchaseLockDto>("app/api/purchases/locks/redeem", dto);
        }

        public async Task<MapDownloadResponse> DownloadMap(string fingerprint, int mapId)
        {
            return await DownloadFile("app/api/maps/download", fingerprint, mapId);
        }

        public async Task<MapDownloadResponse> DownloadCustomMap(string fingerprint, int mapId)
        {
            return await DownloadFile("app/api/custom/download", fingerprint, mapId);
        }

        public async Task<MapDownloadResponse> DownloadChangeset(string fingerprint, int mapId)
        {
            return await DownloadFile("app/api/changesets/download", fingerprint, mapId);
        }

        public async Task<MapDownloadResponse> DownloadChangesetPatch(string fingerprint, int mapId)
        {
            return await DownloadFile("app/api/changesetpatches/download", fingerprint, mapId);
        }

        public async Task<MapDownloadResponse> DownloadCustomCodeChangeset(string fingerprint, int mapId)
        {
            return await DownloadFile("app/api/customcodechangesets/download", fingerprint, mapId);
        }

        public async Task<MapDownloadResponse> DownloadAppFile(string fingerprint, int mapId)
        {
            return await DownloadFile("app/api/appfiles/download", fingerprint, mapId);
        }

        /// <summary>
        /// Shared by all file downloads: returns null on a missing or failed HTTP response,
        /// otherwise the parsed JSON body.
        /// </summary>
        private async Task<MapDownloadResponse> DownloadFile(string url, string fingerprint, int mapId)
        {
            // A dedicated client with a ten-minute timeout is created per download because file
            // payloads can far exceed a normal request's time budget.
            using var client = HttpClientFactory.CreateBackendClient(Url, TimeSpan.FromMinutes(10));
            // Query values are built by plain interpolation, so a fingerprint holding '&' or '='
            // alters the query string.
            using var request = new HttpRequestMessage(new HttpMethod("GET"),
                $"{url}?fingerprint={fingerprint}&mapId={mapId}");

            using var response = await client.SendAsync(request);
            // A non-success status gives null rather than an exception; callers must check for
            // null before reading Data.
            if (response == null || !response.IsSuccessStatusCode)
            {
                return null;
            }

            // The body is copied into memory in 8192-byte chunks and only then decoded, so the
            // whole JSON text is held in memory at once.
            using var stream = await response.Content.ReadAsStreamAsync();
            using var ms = new MemoryStream();
            byte[] buffer = new byte[8192];
            int bytesRead;
            while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, bytesRead);
            }
            // The payload is decoded as UTF-8 JSON; an empty body deserializes to null, and
            // malformed JSON throws.
            return JsonConvert.DeserializeObject<MapDownloadResponse>(Encoding.UTF8.GetString(ms.ToArray()));
        }
    }
}
