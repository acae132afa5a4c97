using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Cache;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using NLog;

namespace DortaVan.Flasher.Services.FlashCarAllowance
{
    /// <summary>
    /// Keeps each car's allowance items in the cache (key "allowance.car.{fingerprint}"), built from
    /// the car's purchase records.
    /// </summary>
    public class FlashCarAllowanceService : IFlashCarAllowanceService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ICacheService _cacheService;
        private readonly IPurchaseService _purchaseService;
        private readonly IFlashAllowanceItemsFactory _flashAllowanceItemsFactory;

        public FlashCarAllowanceService(ICacheService cacheService, IPurchaseService purchaseService,
            IFlashAllowanceItemsFactory flashAllowanceItemsFactory)
        {
            _cacheService = cacheService;
            _purchaseService = purchaseService;
            _flashAllowanceItemsFactory = flashAllowanceItemsFactory;
        }

        public async Task<IReadOnlyList<FlashAllowanceItem>> GetFlashAllowanceItems(Car car)
        {
            return await _cacheService.GetObject<List<FlashAllowanceItem>>(GetCacheKey(car.Fingerprint))
                   ?? await CreateAndSaveFlashAllowanceItems(car);
        }

        /// <summary>
        /// Sends the purchases not yet confirmed, takes the backend's purchase locks of the car,
        /// then rebuilds the items.
        /// </summary>
        public async Task UpdateFlashAllowanceItemsForCar(Car car)
        {
            await _purchaseService.SyncNotSavedPurchases(car.Fingerprint);
            await _purchaseService.SyncPurchasesFromApi(car.Fingerprint);
            await CreateAndSaveFlashAllowanceItems(car);
        }

        public async Task<List<FlashAllowanceItem>> CreateAndSaveFlashAllowanceItems(Car car)
        {
            var purchases = await _purchaseService.GetPurchases(car.Fingerprint);
            var items = _flashAllowanceItemsFactory.Create(car, purchases).ToList();
            Logger.Info("Flash allowance of car {Fingerprint}: {Items}", car.Fingerprint,
                string.Join(", ", items.Select(i => $"{i.ProductType}:{(i.IsBought ? "bought" : i.Redeemable ? "redeemable" : "-")}")));
            await _cacheService.InsertObject(GetCacheKey(car.Fingerprint), items);
            return items;
        }

        private static string GetCacheKey(string fingerprint) => $"allowance.car.{fingerprint}";
    }
}
