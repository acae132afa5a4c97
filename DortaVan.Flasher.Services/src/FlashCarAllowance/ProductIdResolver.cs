/*
 * Maps a flash allowance product type to the license ids that could grant it, and works out which
 * product names a set of owned ids leaves uncovered. Both results come from iterators, so no work
 * happens until the caller enumerates them.
 */
using System.Collections.Generic;
using System.Linq;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Flasher.Services.Models;
using NLog;

namespace DortaVan.Flasher.Services.FlashCarAllowance
{
    public class ProductIdResolver : IProductIdResolver
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        public IEnumerable<string> GetFallbackProductIdForProductType(FlashAllowanceProductType productType)
        {
            Logger.Info("Resolve({productType}", productType);
            
            // ToList runs the iterator once, so the log shows the actual ids and the caller gets
            // an already built list.
            var productPrefixes = GetPossibleProductIds(productType).ToList();
            Logger.Info("returning {productPrefixes}", productPrefixes);
            return productPrefixes;
        }
        
        /// <summary>
        /// Matching is by prefix with the ordinal-insensitive default StartsWith, on the bare prefix
        /// such as "stage1" or on a full id such as "license.stage1.001". Empty input yields every product.
        /// </summary>
        public IEnumerable<string> GetNotCoveredProducts(IEnumerable<string> productIds)
        {
            // "ultimate" is suggested only when none of logger, flash, stage1 or stage2 is owned.
            // Example: for {"license.stage1.001"} the result is logger, flash, stage2; ultimate,
            // all and stage1 are skipped.
            if (!HasMatchingProducts("logger")
                && !HasMatchingProducts("flash")
                && !HasMatchingProducts("stage1")
                && !HasMatchingProducts("stage2"))
            {
                yield return "ultimate";
            }

            if (!HasMatchingProducts("logger"))
            {
                yield return "logger";
            }

            if (!HasMatchingProducts("flash"))
            {
                yield return "flash";
            }
            
            // Owning an "all" id hides all, stage1 and stage2 together.
            if (!HasMatchingProducts("all"))
            {
                if (!HasMatchingProducts("stage1") && !HasMatchingProducts("stage2"))
                {
                    yield return "all";
                }

                if (!HasMatchingProducts("stage1"))
                {
                    yield return "stage1";
                }

                if (!HasMatchingProducts("stage2"))
                {
                    yield return "stage2";
                }
            }

            // Scans productIds again on every call, so the input is enumerated several times per
            // pass.
            bool HasMatchingProducts(string prefix)
            {
                return productIds.Any(x => x.StartsWith(prefix) || x.StartsWith("license." + prefix));
            }
        }

        /// <summary>
        /// Ultimate comes first for every type. Stage1 adds all and stage1, Stage2 and Stage2_5
        /// both add all and stage2, Bundle adds only all, Logger adds logger, and Flasher adds
        /// flash.
        /// </summary>
        private IEnumerable<string> GetPossibleProductIds(FlashAllowanceProductType productType)
        {
            yield return "license.ultimate.001";
            
            if (productType.In(
                FlashAllowanceProductType.OtsStage1,
                FlashAllowanceProductType.OtsStage2,
                FlashAllowanceProductType.OtsStage2_5,
                FlashAllowanceProductType.OtsBundle))
            {
                yield return "license.all.001";
            }
            
            if (productType.In(
                FlashAllowanceProductType.OtsStage1))
            {
                yield return "license.stage1.001";
            }
            
            if (productType.In(
                FlashAllowanceProductType.OtsStage2))
            {
                yield return "license.stage2.001";
            }
            
            if (productType.In(
                FlashAllowanceProductType.OtsStage2_5))
            {
                yield return "license.stage2.001";
            }
            
            if (productType.In(
                FlashAllowanceProductType.Logger))
            {
                yield return "license.logger.001";
            }
            
            if (productType.In(
                FlashAllowanceProductType.Flasher))
            {
                yield return "license.flash.001";
            }
        }
    }
}
