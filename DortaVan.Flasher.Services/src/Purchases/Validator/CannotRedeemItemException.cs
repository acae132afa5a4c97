/*
 * An exception that carries a CannotRedeemItemReason; PurchaseService throws it when a redeem
 * returns no sync id.
 */
using System;

namespace DortaVan.Flasher.Services.Purchases.Validator
{
    public class CannotRedeemItemException : Exception
    {
        public CannotRedeemItemReason Reason { get; }

        public CannotRedeemItemException(CannotRedeemItemReason reason, string message) : base(message)
        {
            Reason = reason;
        }
    }
}
