/*
 * Redeems one flash allowance item for a car through IRedeemService, then rebuilds and saves the
 * car's allowance items so they reflect the new purchase. Redeem errors of the two known types
 * pass through unchanged, and any other failure is wrapped in a DortaVanException with a localized
 * message.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using NLog;
using Exceptions = DortaVan.Flasher.Services.Purchases.Validator;
using FlashCarAllowanceService = DortaVan.Flasher.Services.FlashCarAllowance.IFlashCarAllowanceService;

namespace DortaVan.Flasher.Services.Purchases
{
    public class PurchaseItemService : IPurchaseItemService
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly FlashCarAllowanceService _flashCarAllowanceService;
        private readonly IRedeemService _redeemService;

        public PurchaseItemService(
            FlashCarAllowanceService flashCarAllowanceService,
            IRedeemService redeemService)
        {
            _flashCarAllowanceService = flashCarAllowanceService;
            _redeemService = redeemService;
        }

        public async Task RedeemItem(Car car, FlashAllowanceItem item)
        {
            try
            {
                // An item is skipped only when it is not redeemable and the car has no changesets
                // for its stage. A non-redeemable item still goes through if changesets exist.
                if (ShouldSkipBuying(car, item))
                {
                    return;
                }

                Logger.Info("Redeeming product [{ProductType}] for car [{Fingerprint}]", item.ProductType, car.Fingerprint);
                var purchase = await _redeemService.Redeem(car.Fingerprint, car.VIN, item);
                Logger.Info("Redeeming completed. Purchase state: \"{iap}\"", Newtonsoft.Json.JsonConvert.SerializeObject(purchase));
                // The allowance is refreshed only after a successful redeem; if Redeem throws,
                // this step is never reached.
                await _flashCarAllowanceService.CreateAndSaveFlashAllowanceItems(car);
            }
            catch (Exceptions.CannotRedeemItemException)
            {
                // CannotRedeemItemException derives directly from Exception, so it needs its own
                // rethrow to escape the general wrapper below.
                throw;
            }
            catch (DortaVanException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new DortaVanException(AppResources.Buy_CouldNotCompletedPurchase_Text, ex);
            }
        }

        private bool ShouldSkipBuying(Car car, FlashAllowanceItem item)
        {
            return !item.Redeemable && !car.Changesets.HasChangesets(item.Stage);
        }
    }
}
