/*
 * Redeems one flash allowance item for a car.
 */
using DortaVan.Flasher.Services.Models;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Purchases
{
    public interface IPurchaseItemService
    {
        Task RedeemItem(Car car, FlashAllowanceItem item);
    }
}
