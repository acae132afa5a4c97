/*
 * Resolves the ECU parameter address for an A2L characteristic under a given custom code version.
 * It uses an in-memory index built lazily from the template file repository's locators. The index
 * groups locators by A2L, then by characteristic, and orders each group by custom code version
 * string, newest first. Each lookup step returns null and logs a warning on a miss instead of
 * throwing. The cache is dropped whenever the repository raises Initialized, so the next lookup
 * rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Configuration.Templates.Files;
using DortaVan.CustomCode.Configuration.Templates.Storage;
using NLog;

namespace DortaVan.CustomCode
{
    public class CustomCodeOptionAddressResolver : ICustomCodeOptionAddressResolver
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly ITemplateFileRepository _templateFileRepository;
        /// <summary>
        /// Index keyed A2L → characteristic → locators. Null means "not built yet";
        /// GetOrInitializeSourceAsync fills it.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<CustomCodeOptionDefinitionLocator>>> _cache;

        public CustomCodeOptionAddressResolver(ITemplateFileRepository templateFileRepository)
        {
            _templateFileRepository = templateFileRepository;

            // Clearing rather than rebuilding here defers the reload to the next TryResolveAsync
            // call.
            _templateFileRepository.Initialized += (o, e) =>
            {
                _cache = null;
            };
        }

        /// <summary>
        /// Returns null when the A2L, the characteristic, or a matching version is absent. The
        /// dictionary lookups are case-sensitive, using the default string comparer.
        /// </summary>
        public async Task<uint?> TryResolveAsync(string a2l, string customCodeVersion, string a2lCharacteristic)
        {
            var cache = await GetOrInitializeSourceAsync();

            if (!cache.TryGetValue(a2l, out var a2lItems))
            {
                Logger.Warn("CouldNotFindCustomCodeItemsForA2L[{A2L}]", a2l);
                return null;
            }

            if (!a2lItems.TryGetValue(a2lCharacteristic, out var characteristicItems))
            {
                Logger.Warn("CouldNotFindCustomCodeItemsForA2lCharacteristic[{A2l}, {Characteristic}]", a2l, a2lCharacteristic);
                return null;
            }

            var resolvedCcItem = ResolveByCustomCodeVersion(customCodeVersion, characteristicItems);

            if (resolvedCcItem == null)
            {
                Logger.Warn("CouldNotFindCustomCodeItemsForCustomCodeVersion[{A2l}, {Characteristic}, {CcVer}]", a2l, a2lCharacteristic, customCodeVersion);
                return null;
            }

            return resolvedCcItem.EcuParamAddress;
        }

        private CustomCodeOptionDefinitionLocator ResolveByCustomCodeVersion(string ccVersion, List<CustomCodeOptionDefinitionLocator> characteristicItems)
        {
            string SkipV(string input)
            {
                // Removes every "v" and keeps the text before the first dash, so "v7.2-beta"
                // becomes "7.2".
                return input.Replace("v", "").Split("-", StringSplitOptions.RemoveEmptyEntries)[0];
            }

            // Version.Parse throws on input that is not a dotted number, so a malformed requested
            // version fails the whole lookup; a flash without custom code (no version) takes only
            // the locators without a version.
            var requestedCcVersion = ccVersion == null ? null : Version.Parse(SkipV(ccVersion));

            foreach (var option in characteristicItems)
            {
                // A locator with no version takes the requested version as its own, so it matches
                // any request, including a null one. Because the list is sorted descending by
                // version string, empty versions come last, and an exact version match is tried
                // before this fallback.
                var templateCcVersion = !string.IsNullOrEmpty(option.CustomCodeVersion) ? Version.Parse(SkipV(option.CustomCodeVersion)) : requestedCcVersion;

                // Version's == compares by value and treats two nulls as equal. A null request
                // therefore matches only unversioned locators.
                if (requestedCcVersion == templateCcVersion)
                {
                    return option;
                }
            }

            return null;
        }

        private async Task<Dictionary<string, Dictionary<string, List<CustomCodeOptionDefinitionLocator>>>> GetOrInitializeSourceAsync()
        {
            if (_cache != null)
            {
                return _cache;
            }

            var locators = await _templateFileRepository.GetLocatorsAsync();

            // An empty repository is treated as an error, not as "nothing found", so the cache is
            // never built empty.
            if (locators.Count == 0)
            {
                throw new InvalidOperationException("Custom code file repository could not return any locators");
            }

            // Ordering is by plain string comparison of CustomCodeVersion, not numeric version
            // order.
            _cache = locators.GroupBy(x => x.A2L)
                .ToDictionary(
                    x => x.Key,
                    x => x.GroupBy(h => h.A2lCharacteristic)
                    .ToDictionary(
                        i => i.Key,
                        o => o.OrderByDescending(e => e.CustomCodeVersion)
                        .ToList()));
            return _cache;
        }
    }
}
