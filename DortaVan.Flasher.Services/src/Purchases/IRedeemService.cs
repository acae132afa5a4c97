/*
 * Redeems a flash allowance item for a car's fingerprint and VIN, returning the resulting in-app
 * purchase.
 */
using DortaVan.Flasher.Services.Models;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Purchases
{
    public interface IRedeemService
    {
        Task<InAppPurchase> Redeem(string fingerprint, string vin, FlashAllowanceItem flashAllowanceItem);
    }
}
