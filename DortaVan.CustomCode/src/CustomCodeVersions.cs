/*
 * Version checks for custom code version strings. Every helper first normalizes its input through
 * GetCustomCodeVersionFromString, so null, blank, or unparseable text counts as 0.0. As a result,
 * the "at least" checks are false for such input and IsEqualToCustomCodev00 is true. Comparisons
 * follow System.Version rules: "6.9" is at least 6.9 but not equal to V694 (6.9.4), because its
 * build part is undefined.
 */
using Version = System.Version;

namespace DortaVan.CustomCode
{
    public static class CustomCodeVersions
    {
        public static readonly Version V694 = new Version(6, 9, 4);
        public static readonly Version V56 = new Version(5, 6);
        public static readonly Version V37 = new Version(3, 7);
        public static readonly Version V05 = new Version(0, 5);
        public static readonly Version V00 = new Version(0, 0);

        public static bool IsAtLeastCustomCodev72(string version)
        {
            return GetCustomCodeVersionFromString(version) >= new Version(7, 2);
        }

        public static bool IsAtLeastCustomCodev71(string version)
        {
            return GetCustomCodeVersionFromString(version) >= new Version(7, 1);
        }

        public static bool IsAtLeastCustomCodev7x(string version)
        {
            return GetCustomCodeVersionFromString(version) >= new Version(7, 0);
        }

        public static bool IsAtLeastCustomCodev69x(string version)
        {
            return GetCustomCodeVersionFromString(version) >= new Version(6, 9);
        }

        public static bool IsAtLeastCustomCodev6x(string version)
        {
            return GetCustomCodeVersionFromString(version) >= new Version(6, 0);
        }

        public static bool IsEqualToCustomCodev694(string version)
        {
            return GetCustomCodeVersionFromString(version) == V694;
        }

        public static bool IsEqualToCustomCodev56(string version)
        {
            return GetCustomCodeVersionFromString(version) == V56;
        }

        public static bool IsEqualToCustomCodev37(string version)
        {
            return GetCustomCodeVersionFromString(version) == V37;
        }

        public static bool IsEqualToCustomCodev05(string version)
        {
            return GetCustomCodeVersionFromString(version) == V05;
        }

        public static bool IsEqualToCustomCodev00(string version)
        {
            return GetCustomCodeVersionFromString(version) == V00;
        }

        /// <summary>
        /// The result is never null; 0.0 is the fallback for missing or unparseable input.
        /// </summary>
        public static Version GetCustomCodeVersionFromString(string version)
        {
            if (string.IsNullOrWhiteSpace(version))
            {
                return new Version(0, 0);
            }

            // Takes the Version part of the parsed id, strips every "v", and parses the rest. For
            // example, a version part "v7.2" yields 7.2, so IsAtLeastCustomCodev71 is true.
            if (Storage.Changesets.CustomCodeId.FromString(version).Version.Replace("v", "") is var ccv && Version.TryParse(ccv, out var itemCustomCodeVersion))
            {
                return itemCustomCodeVersion;
            }

            return new Version(0, 0);
        }
    }
}
