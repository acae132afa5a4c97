/*
 * Decides whether a flash allowance item can be redeemed for a car. When it cannot, it throws
 * CannotRedeemItemException with a reason and a localized message. PrepareValidation runs only
 * when RetailMode is DortaVan; it requires connectivity and then syncs the user's available
 * purchases. Validate then requires a signed-in user and rejects items whose product ids are
 * already among the car's purchases. It also requires an available purchase that matches the VIN
 * and still has an unredeemed order item.
 */
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.FlashCarAllowance;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Common;
using DortaVan.Localization.Resources;

namespace DortaVan.Flasher.Services.Purchases.Validator
{
    public class RedeemPurchaseValidator : IRedeemPurchaseValidator
    {
        private readonly IAppContext _appContext;
        private readonly IProductIdResolver _productIdResolver;
        private readonly IPurchaseService _carPurchasesAccessor;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly IUserService _userService;

        public RedeemPurchaseValidator(
            IAppContext appContext,
            IProductIdResolver productIdResolver,
            IPurchaseService carPurchasesAccessor,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            IUserService userService)
        {
            _appContext = appContext;
            _productIdResolver = productIdResolver;
            _carPurchasesAccessor = carPurchasesAccessor;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _userService = userService;
        }

        public async Task PrepareValidation(string fingerprint)
        {
            if (_appContext.RetailMode != RetailModeEnum.DortaVan)
            {
                //Online validation not applicable in retail mode
                return;
            }

            await ValidateInternetConnectionAvailable();
            // Runs only after the connectivity check passes, so the sync is never attempted
            // offline.
            await _userService.SyncAvailablePurchases();
        }

        public async Task Validate(string fingerprint, string vin, FlashAllowanceItem item)
        {
            // Checked first, so an unauthenticated caller fails before any purchase lookup.
            var user = ValidateUser();

            var existingPurchases = await _carPurchasesAccessor.GetPurchases(fingerprint);
            // Candidate ids are the fallback ids for the product type plus the item's SKUs,
            // deduplicated; e.g. fallback {A} and SKUs {A, B} give {A, B}.
            var possibleProductIds = _productIdResolver.GetFallbackProductIdForProductType(item.ProductType).Concat(item.ProductSkus).Distinct().ToList();
            ValidateAlreadyPurchased(existingPurchases, possibleProductIds);
            ValidateAvailablePurchases(existingPurchases, vin, user, possibleProductIds);
        }

        private async Task ValidateInternetConnectionAvailable()
        {
            if (!await _connectivityStatusAccessor.IsConnected())
            {
                throw new CannotRedeemItemException(CannotRedeemItemReason.NoConnectivity,
                    AppResources.InternetConnectionRequired);
            }
        }

        private void ValidateAlreadyPurchased(IReadOnlyList<InAppPurchase> existingPurchases, IEnumerable<string> possibleProductIds)
        {
            // Any existing purchase on this car with a candidate id blocks redemption.
            if (existingPurchases.Any(ep => possibleProductIds.Contains(ep.ProductId)))
            {
                throw new CannotRedeemItemException(CannotRedeemItemReason.PurchaseAlreadyRedeemed,
                    AppResources.Redeem_PurchaseAlreadyRedeemed);
            }
        }

        private void ValidateAvailablePurchases(IReadOnlyList<InAppPurchase> existingPurchases, string vin, User.User user, IEnumerable<string> possibleProductIds)
        {
            // An available purchase qualifies when its SKU is a candidate, its VIN is empty or
            // equals the car's VIN, and it has a positive-quantity order item whose id matches no
            // existing purchase token; e.g. items X (qty 1) and Y (qty 0) with token X already
            // used leaves nothing to redeem.
            if (!user.AvailablePurchases
                .Where(rp =>
                    possibleProductIds.Contains(rp.ProductSKU))
                .Where(rp =>
                {
                    if (string.IsNullOrEmpty(rp.VIN) || rp.VIN == vin)
                    {
                        if (rp.OrderItemReferences.Any(oir => oir.Quantity > 0))
                        {
                            // An order item counts as used when some existing purchase's
                            // PurchaseToken equals its OrderItemId.
                            return rp.OrderItemReferences.Where(oir => oir.Quantity > 0).Any(
                                oir => existingPurchases.All(p => p.PurchaseToken != oir.OrderItemId));
                        }
                    }

                    return false;
                })
                .Any())
            {
                throw new CannotRedeemItemException(CannotRedeemItemReason.PurchaseToRedeemDoesntExists,
                    AppResources.Redeem_PurchaseDoesntExists);
            }
        }

        private User.User ValidateUser()
        {
            var user = _appContext.CurrentUser;

            // No signed-in user means redemption is refused with the NotAuthenticated reason.
            if (user == null)
            {
                throw new CannotRedeemItemException(CannotRedeemItemReason.NotAuthenticated,
                    AppResources.Login_PleaseSignInToMakeRedeem);
            }

            return user;
        }
    }
}
