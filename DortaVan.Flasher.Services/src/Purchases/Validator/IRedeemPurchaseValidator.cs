/*
 * Declares two asynchronous steps that both take a fingerprint: PrepareValidation, and Validate,
 * which also takes a VIN and a FlashAllowanceItem.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Purchases.Validator
{
    public interface IRedeemPurchaseValidator
    {
        Task PrepareValidation(string fingerprint);

        Task Validate(string fingerprint, string vIN, FlashAllowanceItem item);
    }
}
