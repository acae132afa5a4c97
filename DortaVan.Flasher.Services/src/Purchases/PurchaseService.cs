/*
 * Keeps each car's list of in-app purchases in a cache, keyed by fingerprint. A null SyncId marks
 * a purchase the backend has not yet recorded. One SemaphoreSlim(1,1) serializes every public
 * method, so their read-modify-write cycles on the cached list cannot interleave. Because the
 * semaphore is not reentrant, code that already holds it calls the private helpers rather than the
 * public methods. SyncPurchasesFromApi may replace the local list with the backend's copy.
 * SyncNotSavedPurchases pushes unsynced items to the backend, and AppendInAppPurchase adds an
 * item, redeeming it first in DortaVan retail mode.
 */
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Backend;
using DortaVan.Cache;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Purchases
{
    public class PurchaseService : IPurchaseService
    {
        /// <summary>
        /// Combined with the fingerprint, this gives keys such as "iap.purchases.v2.abc" for
        /// fingerprint "abc".
        /// </summary>
        private const string InAppPurchaseCacheKeyPrefix = "iap.purchases.v2";

        private static Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ICacheService _cacheService;
        private readonly IClientRequestsFactory _clientRequestsFactory;
        private readonly IBackendService _backendService;
        private readonly IAppContext _appContext;
        /// <summary>
        /// This lock is shared by all public operations of this instance.
        /// </summary>
        private readonly SemaphoreSlim _syncSemaphore;

        public PurchaseService(
            ICacheService cacheService,
            IClientRequestsFactory clientRequestsFactory,
            IBackendService backendService,
            IAppContext appContext)
        {
            _cacheService = cacheService;
            _clientRequestsFactory = clientRequestsFactory;
            _backendService = backendService;
            _appContext = appContext;
            _syncSemaphore = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Returns true only when the cached list was overwritten with the backend's purchases.
        /// </summary>
        public async Task<bool> SyncPurchasesFromApi(string fingerprint)
        {
            try
            {
                await _syncSemaphore.WaitAsync();
                Logger.Info("Syncing purchases from API");
                var purchasesFromStorage = await GetPurchasesFromCache(fingerprint);

                // Pulling from the API is skipped while any local purchase is unsynced, so those
                // purchases are not overwritten before the backend knows them.
                if (purchasesFromStorage.Any(p => p.SyncId == null))
                {
                    Logger.Info("Updating purchases from API skipped. Some of the local purchases are not yet synced...");
                    return false;
                }

                var request = _clientRequestsFactory.CreateRestoreCarPurchaseLocksReqyesr(fingerprint);
                var carPurchaseLocks = await _backendService.RestorePurchases(request);

                // A null restore result leaves the cache untouched.
                if (carPurchaseLocks == null)
                {
                    return false;
                }

                var inAppPurchasesFromApi = InAppPurchase.FromCarPurchaseLocksDto(carPurchaseLocks);

                // Only the distinct, sorted product ids are compared, so order, duplicates and
                // other fields are ignored. For example, local [b, a, a] and API [a, b] count as
                // equal, and no update happens.
                var purchasesFromApiKeys = inAppPurchasesFromApi.Select(p => p.ProductId).Distinct().OrderBy(id => id).ToList();
                var purchasesFromStorageKeys = purchasesFromStorage.Select(p => p.ProductId).Distinct().OrderBy(id => id).ToList();

                if (!purchasesFromApiKeys.SequenceEqual(purchasesFromStorageKeys))
                {
                    Logger.Info("Updating purchases from api. Current local purchases: \"{purchasesFromStorageKeys}\" Purchases from api: \"{purchasesFromApiKeys}\"",
                        JsonConvert.SerializeObject(purchasesFromStorageKeys),
                        JsonConvert.SerializeObject(purchasesFromApiKeys));

                    // The whole local list is replaced by the API version, including its SyncIds
                    // and tokens.
                    await SetPurchasesToCache(fingerprint, inAppPurchasesFromApi);

                    return true;
                }

                return false;
            }
            finally
            {
                _syncSemaphore.Release();
            }
        }

        public async Task SyncNotSavedPurchases(string fingerprint)
        {
            try
            {
                Logger.Info("Syncing not saved purchases");
                await _syncSemaphore.WaitAsync();
                var purchasesFromStorage = await GetPurchasesFromCache(fingerprint);

                // Each purchase without a SyncId is sent through SyncPurchase, and one result
                // tuple is collected per purchase.
                var syncingResults = await purchasesFromStorage
                    .Where(pfs => !pfs.SyncId.HasValue)
                    .ToList()
                    .ForEachAsync(async p =>
                    {
                        var result = await SyncPurchase(fingerprint, p);
                        return result;
                    }, 5);

                var successfulSynced = syncingResults
                    .Where(s => s.syncId.HasValue)
                    .ToList();

                // The tuple carries the same instance that is in purchasesFromStorage, so setting
                // SyncId here updates the list that gets saved.
                foreach (var successSynced in successfulSynced)
                {
                    successSynced.inAppPurchase.SyncId = successSynced.syncId;
                }

                var toDeleteItems = syncingResults
                    .Where(s => s.needDelete)
                    .ToList();

                foreach (var toDeleteItem in toDeleteItems)
                {
                    purchasesFromStorage.Remove(toDeleteItem.inAppPurchase);
                }

                // The cache is written only if something changed. Failed syncs (null id,
                // needDelete false) stay unsynced for a later attempt.
                if (successfulSynced.Any() || toDeleteItems.Any())
                {
                    Logger.Info("Updating purchase locks in storage");
                    await SetPurchasesToCache(fingerprint, purchasesFromStorage);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers, including the background sync
                // started by RedeemService, never see this method fail.
                Logger.Error(ex, "Error while syncing not saved purchases");
            }
            finally
            {
                _syncSemaphore.Release();
            }
            
        }

        public async Task<IReadOnlyList<InAppPurchase>> GetPurchases(string fingerprint)
        {
            try
            {
                await _syncSemaphore.WaitAsync();
                var result = await GetPurchasesFromCache(fingerprint);
                Logger.Info("Restoring purchases from cache: \"{result}\"", JsonConvert.SerializeObject(result));
                return result;
            }
            finally
            {
                _syncSemaphore.Release();
            }
        }

        public async Task AppendInAppPurchase(string fingerprint, InAppPurchase inAppPurchase)
        {
            try
            {
                await _syncSemaphore.WaitAsync();

                // In DortaVan retail mode the purchase must be redeemed on the backend first. If
                // that throws, nothing is added to the cache.
                if (_appContext.RetailMode == RetailModeEnum.DortaVan)
                {
                    await RedeemPurchase(fingerprint, inAppPurchase);
                }

                var purchasesFromStorage = await GetPurchasesFromCache(fingerprint);
                Logger.Info("Saving purchase to cache: \"{Purchase}\"", JsonConvert.SerializeObject(inAppPurchase));
                purchasesFromStorage.Add(inAppPurchase);
                await SetPurchasesToCache(fingerprint, purchasesFromStorage);
            }
            finally
            {
                _syncSemaphore.Release();
            }
        }

        private async Task RedeemPurchase(string fingerprint, InAppPurchase inAppPurchase)
        {
            Logger.Info("Redeeming purchase[{inAppPurchase}] for car[{fingerprint}]", JsonConvert.SerializeObject(inAppPurchase), fingerprint);

            // The needDelete flag is ignored here: any result without a sync id, including a
            // rejected order item, becomes a CannotRedeemItemException.
            var (syncedPurchase, syncedId, _) = await SyncPurchase(fingerprint, inAppPurchase);

            if (syncedId.HasValue)
            {
                Logger.Info("Purchase redeemed with id [{SyncId}]", syncedId.Value);
                inAppPurchase.SyncId = syncedId.Value;
            }
            else
            {
                throw new Validator.CannotRedeemItemException(Validator.CannotRedeemItemReason.Unknown,
                    Localization.Resources.AppResources.Redeem_UnknownError);
            }
        }

        /// <summary>
        /// There are three outcomes: (purchase, lock id, false) on success; (purchase, null, true)
        /// when the backend says the order item cannot be redeemed or does not exist; and default,
        /// meaning (null, null, false), for any other failure.
        /// </summary>
        private async Task<(InAppPurchase inAppPurchase, int? syncId, bool needDelete)> SyncPurchase(string fingerprint, InAppPurchase purchaseToSync)
        {
            try
            {
                var purchaseDto = _clientRequestsFactory.CreateRedeemPurchaseRequest(fingerprint, purchaseToSync);
                var purchaseLockDto = await _backendService.Redeem(purchaseDto);

                if (purchaseLockDto == null)
                {
                    // A null lock is turned into an exception so it takes the same logging and
                    // classification path as backend errors.
                    throw new Exception("Purchase lock is propably not saved");
                }

                Logger.Info("Syncing completed for {ProductId}", purchaseToSync.ProductId);
                return (purchaseToSync, purchaseLockDto.Id, false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Cannot save purchase: \"{purchaseToSync}\"", JsonConvert.SerializeObject(purchaseToSync));

                // Backend rejections are recognized only by these message fragments. Other errors
                // keep the purchase for a retry.
                if (ex.Message.Contains("Order item cannot be redeemed") || ex.Message.Contains("Order item does not exists"))
                {
                    Logger.Info("Redeem is impossible. Deleting purchase from storage");
                    return (purchaseToSync, null, true);
                }

                return default;
            }
        }

        private async Task SetPurchasesToCache(string fingerprint, IReadOnlyList<InAppPurchase> inAppPurchases)
        {
            Logger.Info("Saving {Purchases} to cache", JsonConvert.SerializeObject(inAppPurchases));
            var cacheKey = GetInAppPurchaseCacheKey(fingerprint);
            // The list is copied with ToList before it is stored.
            await _cacheService.InsertObject(cacheKey, inAppPurchases.ToList());
        }

        private string GetInAppPurchaseCacheKey(string fingerprint)
        {
            return $"{InAppPurchaseCacheKeyPrefix}.{fingerprint}";
        }

        private async Task<List<InAppPurchase>> GetPurchasesFromCache(string fingerprint)
        {
            var cacheKey = GetInAppPurchaseCacheKey(fingerprint);
            // A missing cache entry becomes an empty list. Entries with a null or empty ProductId
            // are filtered out, so the next save drops them from the cache. The returned list is
            // new, so changes to it reach the cache only through SetPurchasesToCache.
            var inAppPurchases = await _cacheService.GetObject<List<InAppPurchase>>(cacheKey) ?? new List<InAppPurchase>();
            return inAppPurchases?.Where(p => !string.IsNullOrEmpty(p.ProductId)).ToList();
        }
    }
}
