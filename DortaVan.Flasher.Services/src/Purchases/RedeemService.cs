/*
 * Redeems a shop order for a car's allowance item. It first resolves which product id to use,
 * asking the user when several qualify. It then picks an unused order item for that product and
 * records a new, unsynced InAppPurchase through IPurchaseService. The order item's quantity is
 * decremented only after the purchase has been appended, so a failed append leaves the quantity
 * unchanged. Whether it succeeds or fails, Redeem then starts a background push of unsynced
 * purchases.
 */
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Flasher.Services.FlashCarAllowance;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization;
using Newtonsoft.Json;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;
using Resources = DortaVan.Localization.Resources.AppResources;
using UserDialogServices = Acr.UserDialogs;

namespace DortaVan.Flasher.Services.Purchases
{
	public class RedeemService : IRedeemService
	{
		private readonly IUserService _userService;
		private readonly IPurchaseService _carPurchasesAccessor;
		private readonly IProductIdResolver _productIdResolver;
		private readonly UserDialogServices.IUserDialogs _userDialogs;
		private static Logger Logger = LogManager.GetCurrentClassLogger();

		public RedeemService(IUserService userService, IPurchaseService carPurchasesAccessor, IProductIdResolver productIdResolver, UserDialogServices.IUserDialogs userDialogs)
		{
			_userService = userService;
			_carPurchasesAccessor = carPurchasesAccessor;
			_productIdResolver = productIdResolver;
			_userDialogs = userDialogs;
		}

		public async Task<InAppPurchase> Redeem(string fingerprint, string vin, FlashAllowanceItem flashAllowanceItem)
		{
			try
			{
				// Both ResolveProductId and GetOrderItemReference read the car's purchases;
				// GetOrderItemReference uses them to exclude order items already used.
				var user = await _userService.GetCurrentUser();
				var productId = await ResolveProductId(user, vin, fingerprint, flashAllowanceItem);
				Logger.Info("Product [{ProductType}] has got product id [{productId}]", flashAllowanceItem.ProductType, productId);
				Logger.Log(LogLevel.Info, "Purchasing product {productId} with payload", productId);
				var orderItemRef = await GetOrderItemReference(fingerprint, vin, productId, user);

				// PurchaseToken stores the order item id. GetOrderItemReference relies on this to
				// avoid using the same order item twice.
				var purchase = new InAppPurchase
				{
					Fingerprint = fingerprint,
					ProductId = productId,
					PurchaseOrigin = PurchaseOrigin.Shop,
					PurchaseToken = orderItemRef.OrderItemId,
					SyncId = null,
					UserContext = user.Context,
					OrderUserOwner = new OrderItemOwnerDto
					{
						CustomerId = orderItemRef.UserOwner.CustomerId,
						Email = orderItemRef.UserOwner.Email
					}
				};
				Logger.Info("Saving purchase state to cache with key {productId} and value \"{purchase}\"", productId, JsonConvert.SerializeObject(purchase));
				await _carPurchasesAccessor.AppendInAppPurchase(fingerprint, purchase);

				await _userService.DecrementOrderItemQuantity(orderItemRef.OrderItemId);
				return purchase;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevel.Error, ex, "Error occured while trying to purchase product {productType}", flashAllowanceItem.ProductType);
				throw;
			}
			finally
			{
				// Because this runs in finally, the background sync starts on both success and
				// failure. It is not awaited, so Redeem returns without waiting, and the sync
				// queues on PurchaseService's semaphore.
				_ = Task.Run(async () => await SyncRedeems(fingerprint));
			}
		}

		private async Task SyncRedeems(string fingerprint)
		{
			await _carPurchasesAccessor.SyncNotSavedPurchases(fingerprint);
		}
		
		private async Task<string> ResolveProductId(User.User user, string vin, string fingerprint, FlashAllowanceItem flashAllowanceItem)
		{
			var purchases = await _carPurchasesAccessor.GetPurchases(fingerprint);

			// Candidates are the fallback ids for the product type plus the item's SKUs,
			// deduplicated, minus ids this car already has, limited to ids the user can still buy
			// for this VIN. For example, fallback [A], SKUs [A, B] and an existing purchase B give
			// [A], if the user has A available.
			var availableProductIds = _productIdResolver.GetFallbackProductIdForProductType(flashAllowanceItem.ProductType)
				.Concat(flashAllowanceItem.ProductSkus)
				.Distinct()
				.Where(pid => !purchases.Any(p => p.ProductId == pid))
				.Where(pid => user.HasAvailablePurchase(vin, pid))
				.ToList();

			if (!availableProductIds.Any())
			{
				throw new DortaVanException("There is no available order to redeem.");
			}

			var productId = string.Empty;

			// A single candidate is used without asking the user.
			if (availableProductIds.Count() == 1)
			{
				productId = availableProductIds.FirstOrDefault();
			}
			else
			{
				var idx = 0;
				// The numbering keeps the keys unique even if two products share a display name,
				// since ToDictionary throws on duplicate keys.
				var dict = availableProductIds.ToDictionary(
					v => $"{++idx}. {GetProductText(v, user.AvailablePurchases)}",
					v => v);

				var itemResult = await _userDialogs.ActionSheetAsync(Resources.Product_ChooseVersion, Resources.Cancel, null, null, dict.Keys.ToArray());

				// Cancel, or any result that is not one of the keys, ends in
				// InvalidOperationException, so nothing is redeemed.
				if (dict.ContainsKey(itemResult))
				{
					productId = dict[itemResult];
				}
				else
				{
					throw new InvalidOperationException("Product id missmatch");
				}
			}

			return productId;
		}

		private string GetProductText(string productSku, System.Collections.Generic.IEnumerable<RedeemableOrderItemsDto> redeemableOrderItems)
		{
			// The translated product name of the matching order item is preferred; without a
			// match, the SKU itself is translated.
			var redeemableOrderItem = redeemableOrderItems.FirstOrDefault(x => x.ProductSKU == productSku);
			return redeemableOrderItem != null
				? TranslateHelper.TryGetString(redeemableOrderItem.ProductName)
				: TranslateHelper.GetString(productSku);
		}

		private async Task<OrderItemReferenceDto> GetOrderItemReference(string fingerprint, string vin, string productId, User.User user)
		{
			var purchases = await _carPurchasesAccessor.GetPurchases(fingerprint);
			// Order items already consumed by this car's purchases are excluded, so the same order
			// item is not redeemed twice.
			var excludedOrderItemIds = purchases.Select(p => p.PurchaseToken).ToList();
			var orderItemRef = user.GetRedeemableOrderItem(productId, vin, excludedOrderItemIds);
			Logger.Info("Choosing \"{OrderItemReference}\". Excluded order item ids: \"{OrderItemIds}\"", JsonConvert.SerializeObject(orderItemRef), JsonConvert.SerializeObject(excludedOrderItemIds));

			if (orderItemRef == null)
			{
				throw new DortaVanException("There is no available order to redeem.");
			}

			return orderItemRef;
		}
	}
}
