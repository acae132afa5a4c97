/*
 * Async contract for the backend. Nearly all calls are keyed by a car fingerprint, passed directly
 * or inside a request object. They fetch map lists and car info, read and append flash history,
 * store and fetch coding backups and pictures, download map files, redeem and restore purchases,
 * and send feedback. Instances come from IBackendClientFactory.Create.
 */
using DortaVan.Flasher.Client.Backend.Client.Contract;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Backend.Client
{
    public interface IBackendClient
    {
        Task<GetCarMapsResponse> GetCarMaps(string fingerprint);
        Task<CarInfoResponse> GetCarInfo(CarInfoRequest request);
        Task<List<FlashHistoryItemDto>> AppendFlashHistory(AppendFlashHistoryRequest request);
        Task<string> SaveCodingBackup(SaveCodingBackupRequest request);
        Task<string> SaveCarPicture(SaveCarPictureRequest request);
        Task<List<FlashHistoryItemDto>> GetFlashHistory(string fingerprint);
        Task<List<FlashHistoryItemDto>> GetFlashHistory(GetSpecificFlashHistoryRequest request);
        Task<byte[]> GetCodingBackup(string fingerprint, bool master);
        Task<byte[]> GetCarPicture(string fingerprint);
        /// <summary>
        /// All six download methods share one signature and differ only in which file they request,
        /// so picking the wrong one still compiles.
        /// </summary>
        Task<MapDownloadResponse> DownloadChangeset(string fingerprint, int mapId);
        Task<MapDownloadResponse> DownloadChangesetPatch(string fingerprint, int mapId);
        Task<MapDownloadResponse> DownloadMap(string fingerprint, int mapId);
        Task<MapDownloadResponse> DownloadCustomMap(string fingerprint, int mapId);
        Task<MapDownloadResponse> DownloadCustomCodeChangeset(string fingerprint, int mapId);
        Task<MapDownloadResponse> DownloadAppFile(string fingerprint, int mapId);
        Task<CarPurchaseLockDto> Redeem(RedeemPurchaseDto dto);
        Task<List<CarPurchaseLockDto>> RestorePurchases(RestoreCarPurchaseLocksDto dto);
        Task<FeedbackResponse> SendFeedback(FeedbackRequest request);
    }
}
