/*
 * Checks whether an SSID contains any pattern as a case-insensitive substring. For example, the
 * SSID "xABCy" matches the pattern "abc".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    public static class StringExtensions
    {
        public static bool SsidContains(
            this string ssid,
            IEnumerable<string> patterns)
        {
            // A null SSID, as GetConnectedSSID returns when not COMPLETED, never matches. An empty
            // pattern list also returns false.
            if (string.IsNullOrEmpty(ssid))
                return false;

            if (!patterns.Any())
                return false;

            return patterns
                .Any(p => ssid.Contains(
                    p,
                    StringComparison.OrdinalIgnoreCase));
        }
    }
}
