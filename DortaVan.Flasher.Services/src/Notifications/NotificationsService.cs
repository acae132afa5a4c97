/*
 * Builds notification tags that describe the app, the device, the user and the user's cars. It
 * stores these tags in the user's tag attribute and registers them with the platform notification
 * listener. Init hands the fixed hub configuration to that listener. SubscribeToUserTopics
 * collects the tags through CreateTags, which asks the purchase service about every car twice:
 * once for purchased products and once for products not yet purchased. Any failure during
 * subscription is logged rather than thrown. Each tag passes through Tag, which replaces spaces
 * and dollar signs with underscores and lower-cases the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.FlashCarAllowance;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.User;
using NLog;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;

namespace DortaVan.Flasher.Services.Notifications
{
    public class NotificationsService : INotificationsService
    {
        /// <summary>
        /// Attribute key under which the serialized NotificationsUserConfig is kept on the user.
        /// </summary>
        private const string ConfigUserAttributeKey = "UserNotificationTags";
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IPlatformNotificationListenerService _platformNotificationHubListenerService;
        private readonly IAppContext _appContext;
        private readonly IPurchaseService _purchaseService;
        private readonly IProductIdResolver _productPrefixResolver;

        public NotificationsService(
            IPlatformNotificationListenerService platformNotificationHubListenerService,
            IAppContext appContext,
            IPurchaseService purchaseService,
            IProductIdResolver productPrefixResolver)
        {
            _platformNotificationHubListenerService = platformNotificationHubListenerService;
            _appContext = appContext;
            _purchaseService = purchaseService;
            _productPrefixResolver = productPrefixResolver;
        }

        public Task Init()
        {
            var config = NotificationsConfig.Create();
            _platformNotificationHubListenerService.Init(config);
            return Task.CompletedTask;
        }

        public async Task SubscribeToUserTopics(User.User user, IReadOnlyCollection<Car> cars)
        {
            try
            {
                var tags = await CreateTags(user, cars);

                var userConfigAttr = user.GetAttribute(ConfigUserAttributeKey);
                // Only Tags is overwritten; the rest of the stored config object is written back
                // unchanged.
                var config = userConfigAttr.GetTypedValue<NotificationsUserConfig>();
                config.Tags = tags;
                userConfigAttr.SetTypedValue(config);

                // The attribute is updated on the passed-in user object before the device is told
                // about the same list.
                user.SetAttribute(userConfigAttr, Logger);
                // Not reached if tag creation or the attribute update throws, so the listener then
                // receives no new tags.
                _platformNotificationHubListenerService.SpecifyDeviceTags(tags);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Cannot subscribe to user tags");
            }
        }

        private async Task<List<string>> CreateTags(User.User user, IReadOnlyCollection<Car> cars)
        {
            // A null collection becomes empty and null entries are dropped, so the lambdas below
            // can dereference each car.
            cars = cars?.Where(x => x != null).ToList() ?? new List<Car>();

            // Each fixed tag embeds a runtime value, e.g. "device_platform_Android" becomes
            // "device_platform_android" after Tag.
            var appVersion = Tag($"app_version_{AppInfo.VersionString}");
            var appBuild = Tag($"app_build_{AppInfo.BuildString}");
            var appContext = Tag($"app_context_{_appContext.RetailMode}");
            var deviceRuntimePlatform = Tag($"device_runtime_platform_{Device.RuntimePlatform}");
            var devicePlatform = Tag($"device_platform_{DeviceInfo.Platform}");
            var deviceIdiom = Tag($"device_idiom_{DeviceInfo.Idiom}");
            var deviceType = Tag($"device_type_{DeviceInfo.DeviceType}");

            // Fingerprints are not deduplicated, unlike custom codes, engine codes and product
            // groups, so two cars with one fingerprint give two equal tags.
            var carFingerprints = cars
                .Select(x => Tag($"car_fingerprint_{x.Fingerprint}"))
                .ToList();

            var carCustomCodes = cars
                .Where(x => !string.IsNullOrEmpty(x.EcuMaster?.CustomCodeVersionInstalled))
                .Select(x => Tag($"car_customcode_{x.EcuMaster?.CustomCodeVersionInstalled}"))
                .Distinct()
                .ToList();

            // Left as a lazy query; it is enumerated when AddRange copies it into the result.
            var carVins = cars
                .Select(x => Tag($"car_vin_{x.VIN}"));

            // Null Roles gives no role tags.
            var userRoles = user.Roles?.Select(x => Tag($"user_role_{x}"))?.ToList() ?? new List<string>();

            // A null Context gives a bare prefix tag such as "user_customer_id_".
            var customerId = Tag($"user_customer_id_{user.Context?.CustomerId}");
            var customerEmail = Tag($"user_customer_email_{user.Context?.Credentials.Email}");

            // Each of these two calls fetches purchases for every car again.
            var carPurchasedProductTags = await GetPurchasedProductTags(cars);
            var carNotPurchasedProductTags = await GetNotPurchasedProductTags(cars);

            var engineCodeTags = cars
                .Where(x => !string.IsNullOrEmpty(x.EngineCode))
                .Select(x => Tag($"car_engine_code_{x.EngineCode}"))
                .Distinct()
                .ToList();

            var productGroupTags = cars
                .Where(x => !string.IsNullOrEmpty(x.Products?.Name))
                .Select(x => Tag($"car_product_group_{x.Products?.Name}"))
                .Distinct()
                .ToList();

            // The fixed tags come first, followed by the per-car and per-user lists in the order
            // added below.
            var rp = new List<string>
            {
                //app info
                appVersion, appBuild, appContext,
                //device info
                deviceRuntimePlatform, devicePlatform, deviceIdiom, deviceType,
                //customer info
                customerId, customerEmail,
            };

            rp.AddRange(carFingerprints);
            rp.AddRange(carCustomCodes);
            rp.AddRange(carVins);
            rp.AddRange(userRoles);
            rp.AddRange(carPurchasedProductTags);
            rp.AddRange(carNotPurchasedProductTags);
            rp.AddRange(engineCodeTags);
            rp.AddRange(productGroupTags);

            return rp;
        }

        private async Task<IEnumerable<string>> GetNotPurchasedProductTags(IReadOnlyCollection<Car> cars)
        {
            // One GetPurchases call per car runs concurrently; the results are flattened into
            // distinct product ids.
            var products = (await Task.WhenAll(cars.Select(async x => await _purchaseService.GetPurchases(x.Fingerprint))))
                .SelectMany(x => x)
                .Select(x => x.ProductId)
                .Distinct();

            // The resolver returns the products that the purchased ids do not cover, and each one
            // becomes a not-purchased tag.
            return _productPrefixResolver.GetNotCoveredProducts(products)
                .Select(x => Tag($"user_notpurchased_productid_{x}"))
                .ToList();
        }

        private async Task<IEnumerable<string>> GetPurchasedProductTags(IEnumerable<Car> cars)
        {
            return (await Task.WhenAll(cars.Select(async x => await _purchaseService.GetPurchases(x.Fingerprint))))
                .SelectMany(x => x)
                .Select(x => x.ProductId)
                .Distinct()
                .Select(x => Tag($"user_purchased_productid_{x}"))
                .ToList();
        }

        /// <summary>
        /// Returns null for null input; e.g. "Car $ 1" becomes "Car_$_1", then "Car___1", then
        /// "car___1".
        /// </summary>
        private string Tag(string input) =>
            input?
                .Replace(" ", "_")
                .Replace("$", "_")
                .ToLower();
    }
}
