/*
 * Wraps most backend calls in one routine that checks connectivity, builds a client for the
 * backend URL, runs the call and reports success to the connectivity tracker. Offline state and
 * exceptions are logged and swallowed, so every method but Redeem returns the type's default
 * rather than throwing. Callers must treat null as "no answer". Redeem skips that routine. Each
 * call creates a new client from the factory, and no client is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend;
using DortaVan.Flasher.Client.Backend.Client;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.AppContext;
using NLog;

namespace DortaVan.Flasher.Services.Backend
{
    public class BackendService : IBackendService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly IBackendClientFactory _backendClientFactory;
        private readonly IAppContext _appContext;

        public BackendService(IConnectivityStatusAccessor connectivityStatusAccessor, IBackendClientFactory backendClientFactory,
            IAppContext appContext)
        {
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _backendClientFactory = backendClientFactory;
            _appContext = appContext;
        }

        public async Task<List<FlashHistoryItemDto>> AppendFlashHistory(AppendFlashHistoryRequest request)
        {
            return await ExecuteWithErrorHandling(async client => await client.AppendFlashHistory(request));
        }

        public async Task<string> SaveCodingBackup(SaveCodingBackupRequest request)
        {
            return await ExecuteWithErrorHandling(async client => await client.SaveCodingBackup(request));
        }

        public async Task<List<FlashHistoryItemDto>> GetFlashHistory(GetSpecificFlashHistoryRequest request)
        {
            return await ExecuteWithErrorHandling(async client => await client.GetFlashHistory(request));
        }

        public async Task<List<FlashHistoryItemDto>> GetFlashHistory(string fingerprint)
        {
            return await ExecuteWithErrorHandling(async client => await client.GetFlashHistory(fingerprint));
        }

        public async Task<byte[]> GetCodingBackup(string fingerprint, bool master)
        {
            return await ExecuteWithErrorHandling(async client => await client.GetCodingBackup(fingerprint, master));
        }

        public async Task<GetCarMapsResponse> GetCarMaps(string fingerprint)
        {
            return await ExecuteWithErrorHandling(async client => await client.GetCarMaps(fingerprint));
        }

        public async Task<CarInfoResponse> GetCarInfo(CarInfoRequest request)
        {
            return await ExecuteWithErrorHandling(async client => await client.GetCarInfo(request));
        }

        public async Task<MapDownloadResponse> DownloadChangeset(string fingerprint, int mapId, string md5)
        {
            // Yields null when offline or when the download throws, so callers get no
            // MapDownloadResponse rather than an exception.
            return await ExecuteWithErrorHandling(async client => await client.DownloadChangeset(fingerprint, mapId));
        }

        public async Task<MapDownloadResponse> DownloadMap(string fingerprint, int mapId, string md5)
        {
            return await ExecuteWithErrorHandling(async client => await client.DownloadMap(fingerprint, mapId));
        }

        public async Task<FeedbackResponse> SendFeedback(FeedbackRequest request)
        {
            return await ExecuteWithErrorHandling(async client => await client.SendFeedback(request));
        }

        public async Task<List<CarPurchaseLockDto>> RestorePurchases(RestoreCarPurchaseLocksDto dto)
        {
            return await ExecuteWithErrorHandling(async client => await client.RestorePurchases(dto));
        }

        public async Task<CarPurchaseLockDto> Redeem(RedeemPurchaseDto dto)
        {
            // we should avoid using ExecuteWithErrorHandling function here since "Redeem" may throw with error - which should be handled in caller.
            var client = _backendClientFactory.Create(_appContext.GetBackendUrl());
            // Nothing checks connectivity here, so the request is sent even when offline. Any
            // exception from client.Redeem reaches the caller and the ping below is skipped.
            var result = await client.Redeem(dto);
            // Runs only after Redeem returned, marking the backend as reachable.
            await _connectivityStatusAccessor.PingConnectionEstablished();
            return result;
        }

        /// <summary>
        /// CallerMemberName fills callerName with the calling public method's name, such as
        /// "GetCarMaps", so each log line shows which call was skipped or failed.
        /// </summary>
        private async Task<TResult> ExecuteWithErrorHandling<TResult>(Func<IBackendClient, Task<TResult>> executeFunc, [CallerMemberName] string callerName = default)
        {
            // Offline short-circuit: no client is created, and default is returned, which is null
            // for the list, string and byte array results.
            if (!await _connectivityStatusAccessor.IsConnected())
            {
                Logger.Warn("{callerName} - backend is not available (offline?)", callerName);
                return default;
            }

            try
            {
                // Client creation sits inside the try, so a failure in the factory or in resolving
                // the URL is also logged and turned into default.
                var backendClient = _backendClientFactory.Create(_appContext.GetBackendUrl());
                var result = await executeFunc(backendClient);
                // The ping happens only after executeFunc completes. An exception skips it and
                // goes to the catch.
                await _connectivityStatusAccessor.PingConnectionEstablished();
                return result;
            }
            catch (Exception exc)
            {
                // The exception is logged at Info level and swallowed, so callers see a failed
                // call the same way as an offline one.
                Logger.Info(exc, "Backend client exception name for {callerName}", callerName);
                return default;
            }
        }
    }
}
