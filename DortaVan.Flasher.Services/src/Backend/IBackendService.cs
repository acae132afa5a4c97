using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Services.Backend
{
    /// <summary>
    /// In BackendService, every member except Redeem returns null when offline or when the backend
    /// call fails, instead of throwing. Callers must handle null results for maps, car info,
    /// history, backups, downloads, purchases and feedback. Redeem throws on failure so the caller
    /// can react to the error.
    /// </summary>
    public interface IBackendService
    {
        /// <summary>
        /// Retrieve maps based on a fingerprint (according to Flash history).
        /// </summary>
        /// <param name="fingerprint">Fingerprint identifier of the ECU.</param>
        /// <returns>Potential car maps.</returns>
        Task<GetCarMapsResponse> GetCarMaps(string fingerprint);

        /// <summary>
        /// Retrieve car info from database (when available).
        /// </summary>
        /// <param name="request">Vin with list of fingerprint-component pairs.</param>
        /// <returns>Data related to car if one is found.</returns>
        Task<CarInfoResponse> GetCarInfo(CarInfoRequest request);

        /// <summary>
        /// Send flash history messages in Base64 format.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>List of flash history items that were not seen by server.</returns>
        Task<List<FlashHistoryItemDto>> AppendFlashHistory(AppendFlashHistoryRequest request);

        /// <summary>
        /// Save coding backup to share with Spoolstreet and backend.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>ID of the backup of master module (in case it exists).</returns>
        Task<string> SaveCodingBackup(SaveCodingBackupRequest request);

        /// <summary>
        /// Retrieve results of flash, optionally filtered by fingerprint.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>List of flashes.</returns>
        Task<List<FlashHistoryItemDto>> GetFlashHistory(GetSpecificFlashHistoryRequest request);
        /// <summary>
        /// Same result type as the request overload, but selected by ECU fingerprint. It returns
        /// null when offline or when the call fails.
        /// </summary>
        Task<List<FlashHistoryItemDto>> GetFlashHistory(string fingerprint);

        /// <summary>
        /// Download backup
        /// </summary>
        /// <param name="fingerprint"></param>
        /// <param name="master"></param>
        /// <returns>encoded data.</returns>
        Task<byte[]> GetCodingBackup(string fingerprint, bool master);

        /// <summary>
        /// Download map
        /// </summary>
        /// <param name="fingerprint"></param>
        /// <param name="mapId"></param>
        /// <param name="md5"></param>
        /// <returns>Encoded data.</returns>
        Task<MapDownloadResponse> DownloadMap(string fingerprint, int mapId, string md5);

        /// <summary>
        /// Download map changeset
        /// </summary>
        /// <param name="fingerprint"></param>
        /// <param name="mapId"></param>
        /// <param name="md5"></param>
        /// <returns>Encoded data.</returns>
        Task<MapDownloadResponse> DownloadChangeset(string fingerprint, int mapId, string md5);

        /// <summary>
        /// Retrieve active car purchase locks for specified car or all cars with Google Account.
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        Task<List<CarPurchaseLockDto>> RestorePurchases(RestoreCarPurchaseLocksDto dto);

        /// <summary>
        /// Redeem ordered items for specified user.
        /// </summary>
        /// <param name="dto"></param>
        /// <returns>Result of redemption. If items were redeemed successfully, carPurchaseLockId should not be <code>null</code>.</returns>
        Task<CarPurchaseLockDto> Redeem(RedeemPurchaseDto dto);

        /// <summary>
        /// Send user feedback.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<FeedbackResponse> SendFeedback(FeedbackRequest request);
    }
}
