/*
 * Answers licence questions about a set of in-app purchases by testing whether any ProductId
 * contains one of the fixed suffix constants. The checks build on each other: an ultimate purchase
 * also grants flasher, logger and every stage, and the OTS bundle grants every stage.
 */
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Flasher.Services.Purchases
{
    public static class InAppPurchasesExtensions
    {
        public const string UltimateSuffix = "ultimate";
        public const string OtsMapsBundleSuffix = "all";
        public const string FlasherSuffix = "flash";
        public const string LoggerSuffix = "logger";
        public const string Stage1Suffix = "stage1";
        public const string Stage2Suffix = "stage2";
        public const string Stage3Suffix = "stage3";

        public static bool HasUltimateLicense(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            // The match is a substring test, not an ends-with test, so the suffix can appear
            // anywhere in the product id.
            return inAppPurchases.Any(iap => iap.ProductId.Contains(UltimateSuffix));
        }

        public static bool HasFlasherLicense(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            return inAppPurchases.Any(iap => iap.ProductId.Contains(FlasherSuffix)) || inAppPurchases.HasUltimateLicense();
        }

        public static bool HasLoggerLicense(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            return inAppPurchases.Any(iap => iap.ProductId.Contains(LoggerSuffix)) || inAppPurchases.HasUltimateLicense();
        }

        public static bool HasAllOtsMaps(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            // Because && binds tighter than ||, this reads as bundle OR (stage1 AND stage2), and
            // stage 3 is not required. An ultimate purchase also passes, through HasStage1 and
            // HasStage2.
            return inAppPurchases.HasOtsBundle() || inAppPurchases.HasStage1() && inAppPurchases.HasStage2();
        }

        public static bool HasOtsBundle(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            return inAppPurchases.Any(iap => iap.ProductId.Contains(OtsMapsBundleSuffix));
        }

        public static bool HasAnyStage(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            return inAppPurchases.HasStage1() || inAppPurchases.HasStage2() || inAppPurchases.HasStage3();
        }

        public static bool HasStage1(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            // Each check enumerates the sequence again, so a lazy sequence is walked up to three
            // times here, and more often from HasAnyStage or HasAllOtsMaps.
            return inAppPurchases.HasUltimateLicense() || inAppPurchases.HasOtsBundle() || inAppPurchases.Any(x => x.ProductId.Contains(Stage1Suffix));
        }

        public static bool HasStage2(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            return inAppPurchases.HasUltimateLicense() || inAppPurchases.HasOtsBundle() || inAppPurchases.Any(x => x.ProductId.Contains(Stage2Suffix));
        }

        public static bool HasStage3(this IEnumerable<InAppPurchase> inAppPurchases)
        {
            return inAppPurchases.HasUltimateLicense() || inAppPurchases.HasOtsBundle() || inAppPurchases.Any(x => x.ProductId.Contains(Stage3Suffix));
        }
    }
}
