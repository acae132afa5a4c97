/*
 * Holds a signed-in user's context, roles, retail mode, redeemable purchases and key/value
 * attributes, with lookups over those purchases. A purchase line applies to a car when its VIN is
 * empty or equals the car's VIN. It counts as available only when one of its order item references
 * has a positive quantity. GetAllPurchasesToRedeem flattens matching lines into order item
 * references for both GetRedeemableOrderItem overloads. SetAttribute keeps one attribute per key
 * and marks the newly added one as unsynced.
 */
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Flasher.Services.AppContext;
using Newtonsoft.Json;
using NLog;
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Flasher.Services.User
{
    public class User
    {
        public UserContextDto Context { get; set; }
        public List<RedeemableOrderItemsDto> AvailablePurchases { get; set; }
        public List<string> Roles { get; set; }
        public RetailModeEnum RetailMode { get; set; }
        public List<UserAttribute> Attributes { get; set; }

        public User()
        {
            AvailablePurchases = new List<RedeemableOrderItemsDto>();
            Roles = new List<string>();
            Attributes = new List<UserAttribute>();
        }

        /// <summary>
        /// Example: a line with a null VIN, a matching SKU and reference quantities [0, 2] makes
        /// this return true. If AvailablePurchases is null, `?.Any` yields null and `== true` turns
        /// that into false.
        /// </summary>
        public bool HasAvailablePurchase(string vin, string productId)
        {
            return AvailablePurchases?.Any(rp =>
                (string.IsNullOrEmpty(rp.VIN) || rp.VIN == vin) &&
                rp.ProductSKU == productId &&
                rp.OrderItemReferences != null &&
                rp.OrderItemReferences.Any(oir => oir.Quantity > 0)) == true;
        }

        /// <summary>
        /// Passing null for both filters searches every order item reference, including ones with
        /// zero quantity, and returns null when no id matches.
        /// </summary>
        public OrderItemReferenceDto GetRedeemableOrderItem(
            string orderItemId)
        {
            return GetAllPurchasesToRedeem(null, null)
                .FirstOrDefault(p => p.OrderItemId == orderItemId);
        }

        /// <summary>
        /// excludedOrderItemIds must not be null, because Enumerable.Contains throws on a null
        /// source. The method returns the first reference with quantity above zero whose id is not
        /// excluded, or null.
        /// </summary>
        public OrderItemReferenceDto GetRedeemableOrderItem(
            string productId, 
            string vin, 
            IEnumerable<string> excludedOrderItemIds)
        {
            return GetAllPurchasesToRedeem(productId, vin)
                .FirstOrDefault(p => p.Quantity > 0 && !excludedOrderItemIds.Contains(p.OrderItemId));
        }

        /// <summary>
        /// An empty productId or vin switches that filter off. A null OrderItemReferences list
        /// counts as empty, and a null AvailablePurchases short-circuits the whole chain to the
        /// trailing empty list.
        /// </summary>
        IEnumerable<OrderItemReferenceDto> GetAllPurchasesToRedeem(string productId, string vin)
        {
            return AvailablePurchases?
                .Where(lp => string.IsNullOrEmpty(productId) || lp.ProductSKU == productId)
                .Where(lp => string.IsNullOrEmpty(vin) || string.IsNullOrEmpty(lp.VIN) || lp.VIN == vin)
                .SelectMany(sp => sp.OrderItemReferences ?? new List<OrderItemReferenceDto>()) 
                ?? new List<OrderItemReferenceDto>();
        }

        /// <summary>
        /// A missing key returns a fresh attribute with only Key set. It is not added to
        /// Attributes, so changes to it are lost unless it is passed to SetAttribute.
        /// </summary>
        public UserAttribute GetAttribute(string key) 
        {
            return Attributes?.FirstOrDefault(x => x.Key == key) ?? new UserAttribute { Key = key };
        }

        public void SetAttribute(UserAttribute userAttribute, ILogger logger) 
        {
            Attributes = Attributes ?? new List<UserAttribute>();

            // Keys are compared with ordinal, case-sensitive equality, and at most one existing
            // entry is removed.
            var existingAttribute = Attributes.FirstOrDefault(x => x.Key == userAttribute.Key);
            if (existingAttribute != null)
            {
                // The doubled braces come out of the interpolated string as a single-brace NLog
                // placeholder, which is filled with the serialized JSON argument.
                logger.Info(
                    $"nameof(SetCurrentUserAttribute) - removing existing attribute {{ExistingAttribute}}",
                    JsonConvert.SerializeObject(existingAttribute));

                Attributes.Remove(existingAttribute);
            }

            // Set this to false to trigger sync 
            userAttribute.Synced = false;

            Attributes.Add(userAttribute);

            logger.Info(
                $"nameof(SetCurrentUserAttribute) - adding new attribute {{NewAttribute}}",
                JsonConvert.SerializeObject(userAttribute));
        }
    }
}
