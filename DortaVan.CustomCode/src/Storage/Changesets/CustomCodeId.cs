/*
 * Models a custom code version string plus an optional availability level, such as "v1.2-Public",
 * and provides ordering and equality for it. The constructor and FromString cooperate to split
 * combined text. ToString joins the parts back with a hyphen, and ToVersion turns the version part
 * into a System.Version. CustomCodeIdComparer orders ids numerically by version and then by level.
 * CustomCodeIdEqualityComparer treats two ids as equal when the version text matches ignoring case
 * and the levels match exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DortaVan.CustomCode.Extensions;

namespace DortaVan.CustomCode.Storage.Changesets
{
    /// <summary>
    /// Represents a Custom Code Changeset S/W version, and optionally with UserAvailabilityLevel
    /// </summary>
    public class CustomCodeId
    {
        public string Version { get; }
        public string UserAvailabilityLevel { get; }
        public bool Deprecated { get; }

        /// <summary>
        /// The text "NotFound" becomes "v0.0". A version containing a space or hyphen, with no
        /// level given, is split by FromString, so "v1.2-Public" gives Version "v1.2" and level
        /// "Public". If a level is also passed, the combined text is kept whole. A null version
        /// throws ArgumentNullException.
        /// </summary>
        public CustomCodeId(string version, string userAvailabilityLevel = null, bool deprecated = false)
        {
            if (!string.IsNullOrWhiteSpace(version) && version.Equals("NotFound"))
            {
                version = "v0.0";
            }

            if (version != null && (version.Contains(" ") || version.Contains("-")))
            {
                if (string.IsNullOrWhiteSpace(userAvailabilityLevel))
                {
                    var from = FromString(version);
                    Version = from.Version ?? throw new ArgumentNullException(nameof(version));
                    UserAvailabilityLevel = from.UserAvailabilityLevel;
                }
                else
                {
                    Version = version ?? throw new ArgumentNullException(nameof(version));
                    UserAvailabilityLevel = userAvailabilityLevel;
                }
            }
            else
            {
                Version = version ?? throw new ArgumentNullException(nameof(version));
                UserAvailabilityLevel = userAvailabilityLevel;
            }
            
            Deprecated = deprecated;
        }

        public override string ToString()
        {
            return $"{Version}{(!string.IsNullOrEmpty(UserAvailabilityLevel) ? "-" + UserAvailabilityLevel : "")}";
        }

        /// <summary>
        /// Empty input, or "NotFound" in any case, yields v0.0 with level Public. A hyphen takes
        /// precedence over a space as the separator. Only the first two parts are used, so
        /// "v1.2-Beta-2" gives level "Beta".
        /// </summary>
        public static CustomCodeId FromString(string input)
        {
            if (string.IsNullOrEmpty(input) || input.ToUpper() == "NotFound".ToUpper())
            {
                return new CustomCodeId("v0.0", "Public", false);
            }

            var splitted = input.Split(" ", StringSplitOptions.RemoveEmptyEntries);

            if (input.Contains("-"))
            {
                splitted = input.Split("-", StringSplitOptions.RemoveEmptyEntries);
            }

            return new CustomCodeId(splitted.ElementAtOrDefault(0), splitted.ElementAtOrDefault(1), false);
        }

        /// <summary>
        /// Strips "V" in either case before parsing, so "v1.2" gives 1.2; text that Version cannot
        /// parse throws.
        /// </summary>
        public Version ToVersion()
        {
            var v = Version.ToUpper();
            return new Version(v.Replace("V", string.Empty));
        }
    }

    public class CustomCodeIdComparer : IComparer<CustomCodeId>
    {
        public static readonly CustomCodeIdComparer Instance = new();

        /// <summary>
        /// Orders by numeric version, then by level; with equal versions an id without a level
        /// sorts first.
        /// </summary>
        public int Compare(CustomCodeId x, CustomCodeId y)
        {
            // Versions compare numerically, so "v1.10" sorts after "v1.9".
            var result = x.Version.ResolveVersionFromString().CompareTo(y.Version.ResolveVersionFromString());
            if (result != 0)
            {
                return result;
            }
            
            // With equal versions, the levels compare by culture-sensitive string order. An id
            // with a level sorts after one without, because a null level on y is treated as empty.
            return string.IsNullOrEmpty(x.UserAvailabilityLevel) 
                ? (string.IsNullOrEmpty(y.UserAvailabilityLevel) ? 0 : -1)
                : x.UserAvailabilityLevel.CompareTo(y.UserAvailabilityLevel ?? "");
        }
    }

    public class CustomCodeIdEqualityComparer : IEqualityComparer<CustomCodeId>
    {
        public static readonly CustomCodeIdEqualityComparer Instance = new();
        
        /// <summary>
        /// Same ordering as CustomCodeIdComparer.Compare.
        /// </summary>
        public int Compare(CustomCodeId x, CustomCodeId y)
        {
            var result = x.Version.ResolveVersionFromString().CompareTo(y.Version.ResolveVersionFromString());
            if (result != 0)
            {
                return result;
            }
            
            return string.IsNullOrEmpty(x.UserAvailabilityLevel) 
                ? (string.IsNullOrEmpty(y.UserAvailabilityLevel) ? 0 : -1)
                : x.UserAvailabilityLevel.CompareTo(y.UserAvailabilityLevel ?? "");
        }

        /// <summary>
        /// A null level and an empty level count as equal; versions are compared ignoring case.
        /// </summary>
        public bool Equals(CustomCodeId x, CustomCodeId y)
        {
            if(x == null && y != null) return false;
            if(x != null && y == null) return false;
            if(x == null && y == null) return true;
            
            var v = x.Version.Equals(y.Version, StringComparison.OrdinalIgnoreCase);
            var ual = (x.UserAvailabilityLevel ?? "").Equals(y.UserAvailabilityLevel ?? "");
            return v && ual;
        }

        /// <summary>
        /// Upper-cases the version and treats a null level as empty, so ids that Equals finds equal
        /// hash alike. Multiplication binds tighter than XOR, so the result is 13 XOR (version hash
        /// times level hash).
        /// </summary>
        public int GetHashCode(CustomCodeId obj)
        {
            return 13 ^ obj.Version.ToUpperInvariant().GetHashCode() * (obj.UserAvailabilityLevel ?? "").GetHashCode();
        }
    }
}
