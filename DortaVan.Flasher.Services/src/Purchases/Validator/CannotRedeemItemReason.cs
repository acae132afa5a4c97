/*
 * Lists the reasons a purchased item cannot be redeemed, with Unknown as the catch-all value.
 */
namespace DortaVan.Flasher.Services.Purchases.Validator
{
    public enum CannotRedeemItemReason
    {
        NotAuthenticated,
        NoConnectivity,
        PurchaseToRedeemDoesntExists,
        PurchaseAlreadyRedeemed,
        Unknown
    }
}
