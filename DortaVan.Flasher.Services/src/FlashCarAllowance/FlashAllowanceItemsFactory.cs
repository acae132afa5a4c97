using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Products;
using DortaVan.Flasher.Services.Purchases;

namespace DortaVan.Flasher.Services.FlashCarAllowance
{
    /// <summary>
    /// One item per flash step of the car: activation, stock, the OTS stages the car has maps or
    /// products for, and custom maps. Bought comes from the car's purchase records; redeemable from
    /// the signed-in user's order items for this VIN.
    /// </summary>
    public class FlashAllowanceItemsFactory : IFlashAllowanceItemsFactory
    {
        private static readonly (FlashAllowanceProductType Type, StageType Stage, MgProductType Product)[] OtsStages =
        {
            (FlashAllowanceProductType.OtsStage1, StageType.Stage1, MgProductType.STAGE1),
            (FlashAllowanceProductType.OtsStage2, StageType.Stage2, MgProductType.STAGE2),
            (FlashAllowanceProductType.OtsStage2_5, StageType.Stage2_5, MgProductType.STAGE2_5),
            (FlashAllowanceProductType.OtsStage3, StageType.Stage3, MgProductType.STAGE3),
        };

        private readonly IAppContext _appContext;
        private readonly IProductIdResolver _productIdResolver;

        public FlashAllowanceItemsFactory(IAppContext appContext, IProductIdResolver productIdResolver)
        {
            _appContext = appContext;
            _productIdResolver = productIdResolver;
        }

        public IReadOnlyList<FlashAllowanceItem> Create(Car car, IReadOnlyList<InAppPurchase> purchases)
        {
            var hasFlasher = purchases.HasFlasherLicense();
            var items = new List<FlashAllowanceItem>
            {
                CreateItem(car, FlashAllowanceProductType.Flasher, StageType.Activated, hasFlasher,
                    Skus(car, MgProductType.FLASHER), hasFlasher && !car.Activated),
                CreateItem(car, FlashAllowanceProductType.Stock, StageType.Stock, true, new string[0], true)
            };

            foreach (var (type, stage, product) in OtsStages)
            {
                var skus = Skus(car, product, MgProductType.OTS_BUNDLE);
                if (!car.Changesets.HasChangesets(stage) && !car.Products.Items.Any(p => p.ProductType == product))
                {
                    continue;
                }

                var bought = stage switch
                {
                    StageType.Stage1 => purchases.HasStage1(),
                    StageType.Stage3 => purchases.HasStage3(),
                    _ => purchases.HasStage2()
                };
                items.Add(CreateItem(car, type, stage, bought, skus, bought));
            }

            items.Add(CreateItem(car, FlashAllowanceProductType.CustomMap, StageType.Custom, hasFlasher,
                Skus(car, MgProductType.FLASHER), hasFlasher));
            return items;
        }

        private FlashAllowanceItem CreateItem(Car car, FlashAllowanceProductType type, StageType stage, bool bought,
            string[] skus, bool flashable)
        {
            var user = _appContext.CurrentUser;
            var redeemable = !bought && user != null && _productIdResolver.GetFallbackProductIdForProductType(type)
                .Concat(skus)
                .Any(id => user.HasAvailablePurchase(car.VIN, id));

            return new FlashAllowanceItem
            {
                Stage = stage,
                ProductType = type,
                IsBought = bought,
                CanBuy = !bought && skus.Any(),
                ProductSkus = skus,
                Redeemable = redeemable,
                Flashable = flashable
            };
        }

        /// <summary>
        /// The car's shop products that include the item; the ultimate bundle includes every one.
        /// </summary>
        private static string[] Skus(Car car, params MgProductType[] productTypes)
        {
            return car.Products.Items
                .Where(p => p.ProductType == MgProductType.ULTIMATE || productTypes.Contains(p.ProductType))
                .Select(p => p.ProductSku)
                .Distinct()
                .ToArray();
        }
    }
}
