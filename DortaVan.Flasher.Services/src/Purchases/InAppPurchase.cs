/*
 * Holds one in-app purchase as the client sees it and converts backend car purchase lock records
 * into it. The list conversion sends each lock through the single-item conversion, so both share
 * one field mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Client.Backend.Client.Contract;

// ReSharper disable ConvertClosureToMethodGroup
namespace DortaVan.Flasher.Services.Purchases
{
    public class InAppPurchase
    {
        public string Fingerprint { get; set; }

        public PurchaseOrigin PurchaseOrigin { get; set; }

        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }

        public DateTime TransactionDateUtc { get; set; }

        public int? SyncId { get; set; }

        public UserContextDto UserContext { get; set; }

        public OrderItemOwnerDto OrderUserOwner { get; set; }

        public static List<InAppPurchase> FromCarPurchaseLocksDto(List<CarPurchaseLockDto> purchasesLocks)
        {
            // Keeps the input order and makes one purchase per lock; a null list makes Select
            // throw ArgumentNullException.
            return purchasesLocks.Select(pl => FromCarPurchaseLockDto(pl)).ToList();
        }

        /// <summary>
        /// Copies Id into SyncId and RefId into Fingerprint. TransactionDateUtc, UserContext and
        /// OrderUserOwner stay at their defaults, so the transaction date reads as
        /// DateTime.MinValue.
        /// </summary>
        public static InAppPurchase FromCarPurchaseLockDto(CarPurchaseLockDto carPurchaseLockDto)
        {
            return new InAppPurchase()
            {
                SyncId = carPurchaseLockDto.Id,
                PurchaseOrigin = carPurchaseLockDto.PurchaseOrigin,
                ProductId = carPurchaseLockDto.ProductId,
                PurchaseToken = carPurchaseLockDto.PurchaseToken,
                Fingerprint = carPurchaseLockDto.RefId
            };
        }
    }
}
