/*
 * Stores each car's flash history in a cache under a key built from the car fingerprint and keeps
 * it in step with the backend. Every public read loads the collection from the cache, falls back
 * to an empty one, and queries it. Appending saves the new item locally first and then starts a
 * background upload of pending items. Sync uploads pending items, downloads listed Ids the cache
 * lacks, and writes the collection back only when one of those steps changed it. When an upload
 * fails, the assigned Ids are cleared, so the items stay pending for the next attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Backend;
using DortaVan.Cache;
using DortaVan.Flasher.Services.NetworkPreferences;
using NLog;

namespace DortaVan.Flasher.Services.Cars.FlashHistory
{
    public class FlashHistoryService : IFlashHistoryService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Formatted with the fingerprint, so each car gets its own cache entry.
        /// </summary>
        private const string FlashHistoryCacheKey = "history.car.{0}";

        private readonly ICacheService _cacheService;
        private readonly IBackendService _backendService;
        private readonly IClientRequestsFactory _clientRequestsFactory;
        private readonly INetworkPreferenceService _networkPreferenceService;

        public FlashHistoryService(ICacheService cacheService, 
            IBackendService backendService, 
            IClientRequestsFactory clientRequestsFactory,
            INetworkPreferenceService networkPreferenceService)
        {
            _cacheService = cacheService;
            _backendService = backendService;
            _clientRequestsFactory = clientRequestsFactory;
            _networkPreferenceService = networkPreferenceService;
        }

        public async Task<FlashHistoryItem> GetLastSucceddedFlashHistoryItem(string fingerprint)
        {
            var flashHistory = await GetFromCache(fingerprint);
            return flashHistory.GetLastSuccededItem();
        }

        public async Task<bool> IsNewerChangeset(string fingerprint, Changeset changeset)
        {
            var flashHistory = await GetFromCache(fingerprint);
            // True when the last successful flash of this stage and version used an older
            // changeset than the one given.
            return flashHistory.HasOlderFlashItems(changeset);
        }

        public async Task AppendFlashHistoryItem(string fingerprint, FlashHistoryItem flashHistoryItem)
        {
            // The item is written to the cache before any network work, so it is kept even if the
            // upload fails.
            await InsertToCollection(fingerprint, flashHistoryItem);
            await _networkPreferenceService.GetConfiguration();
            // Not awaited: the method returns once the background upload has started, and that
            // path logs its own errors instead of surfacing them here.
            Task.Run(async () => { await SyncNotSavedHistoryItems(fingerprint); });
        }

        public async Task<FlashHistoryCollection> GetFlashHistory(string fingerprint)
        {
            return await GetFromCache(fingerprint);
        }

        public async Task Sync(string fingerprint, List<string> flashHistoryIds)
        {
            try
            {
                Logger.Info("Start syncing flash history items");
                var flashHistoryItems = await GetFlashHistory(fingerprint);
                var isNeedToUpdate = false;
                // Upload runs first, so freshly uploaded items already carry their Ids when the
                // missing Ids are computed. The non-short-circuiting |= makes both steps run even
                // when the first one reports a change.
                isNeedToUpdate |= await SyncNotSavedHistoryItems(fingerprint, flashHistoryItems);
                isNeedToUpdate |= await RetrieveFlashHistoryItems(flashHistoryItems, flashHistoryIds);
                // Writing only on change avoids rewriting the cache when nothing was uploaded or
                // fetched.
                if (isNeedToUpdate)
                    await SetToCache(fingerprint, flashHistoryItems);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers never see a sync failure.
                Logger.Error(ex, "Flash history items syncing error");
            }
        }

        private async Task SetToCache(string fingerprint, FlashHistoryCollection collection)
        {
            var key = string.Format(FlashHistoryCacheKey, fingerprint);
            Logger.Info("Saving flash history items for {key}", key);
            await _cacheService.InsertObject(key, collection);
        }

        private async Task InsertToCollection(string fingerprint, FlashHistoryItem flashHistoryItem)
        {
            var key = string.Format(FlashHistoryCacheKey, fingerprint);
            // This is a read-modify-write: the cached collection is loaded, extended and stored
            // back under the same key.
            var collection = await GetFromCache(fingerprint);
            collection.AddHistoryItem(flashHistoryItem);
            await _cacheService.InsertObject(key, collection);
        }

        private async Task<FlashHistoryCollection> GetFromCache(string fingerprint)
        {
            var key = string.Format(FlashHistoryCacheKey, fingerprint);
            return await _cacheService.GetObject<FlashHistoryCollection>(key) ?? FlashHistoryCollection.Empty();
        }

        private async Task<bool> RetrieveFlashHistoryItems(FlashHistoryCollection collection,
            List<string> flashHistoryIds)
        {
            // Computed outside the try, so an exception here propagates to the caller instead of
            // being logged in this method.
            var missedFlashHistoryIds = collection.GetFlashHistoryIdsToRetrieve(flashHistoryIds);
            try
            {
                if (missedFlashHistoryIds.Any())
                {
                    Logger.Info("Start retrieving {Count} flash history items. Items: \"{Ids}\"",
                        missedFlashHistoryIds.Count, string.Join(",", flashHistoryIds));
                    var getFlashHistoryRequest =
                        _clientRequestsFactory.CreateGetSpecificFlashHistoryRequest(
                            missedFlashHistoryIds.ToList());
                    var response = await _backendService.GetFlashHistory(getFlashHistoryRequest);
                    // A null response is turned into an exception, so it lands in the catch below
                    // and reports no change.
                    if (response == null)
                        throw new Exception("Something went wrong while retrieving history items");

                    foreach (var item in response.Select(r => FlashHistoryItem.FromDto(r)))
                    {
                        collection.AddHistoryItem(item);
                    }

                    // True tells the caller the collection grew and must be saved.
                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Retrieving flash history items error");
                return false;
            }
        }

        private async Task<bool> SyncNotSavedHistoryItems(string fingerprint, FlashHistoryCollection collection)
        {
            var itemsToSync = collection.GetItemsToSync();
            try
            {
                if (itemsToSync.Any())
                {
                    Logger.Info("Start syncing {Count} flash history items", itemsToSync.Count);

                    // Ids are assigned before the request is built, so the uploaded items carry
                    // them.
                    collection.ApplySyncIds(itemsToSync);
                    var appendFlashHistoryRequest =
                        _clientRequestsFactory.CreateAppendFlashHistoryRequest(fingerprint, itemsToSync);
                    var result = await _backendService.AppendFlashHistory(appendFlashHistoryRequest);

                    if (result == null)
                    {
                        throw new Exception("Something went wrong while appending history items");
                    }

                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Syncing flash history items error");
                // Clearing the Ids makes GetItemsToSync pick the same items again next time, and
                // returning false keeps the caller from saving.
                collection.RevertSyncIds(itemsToSync);
                return false;
            }
        }

        /// <summary>
        /// The background path uploads pending items and saves the collection with the Ids they got.
        /// </summary>
        private async Task SyncNotSavedHistoryItems(string fingerprint)
        {
            try
            {
                Logger.Info("Syncing flash history items instantly due to network preference configuration");
                var items = await GetFlashHistory(fingerprint);
                // Saves only when items were uploaded, so the cache then holds their new Ids.
                if (await SyncNotSavedHistoryItems(fingerprint, items))
                    await SetToCache(fingerprint, items);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Syncing error");
            }
        }
    }
}
