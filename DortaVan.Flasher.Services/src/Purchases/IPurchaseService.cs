/*
 * Keeps a car's in-app purchases by fingerprint. It reads them, appends one, syncs unsaved ones,
 * and syncs from the API, which returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Purchases
{
    public interface IPurchaseService
    {
        Task<IReadOnlyList<InAppPurchase>> GetPurchases(string fingerprint);
        Task SyncNotSavedPurchases(string fingerprint);
        Task AppendInAppPurchase(string fingerprint, InAppPurchase inAppPurchase);
        Task<bool> SyncPurchasesFromApi(string fingerprint);
    }
}
