/*
 * Chooses a custom code build for a reference file version. It merges the builds offered by every
 * registered repository and sorts them newest first with CustomCodeIdComparer. Callers can take
 * the newest build, a specific id, or a list of overviews. Lookups by id go through
 * CustomCodeIdEqualityComparer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Storage;
using DortaVan.CustomCode.Storage.Changesets;

namespace DortaVan.CustomCode
{
    public class CustomCodeResolver : ICustomCodeResolver
    {
        private readonly IEnumerable<ICustomCodeRepository> _repositories;

        public CustomCodeResolver(IEnumerable<ICustomCodeRepository> repositories)
        {
            _repositories = repositories;
        }

        /// <summary>
        /// A null id picks the first, newest entry. Any failure to find a build throws
        /// InvalidOperationException, including when no repository returns anything.
        /// </summary>
        public async Task<ICustomCode> ResolveNewestOrSelectedAsync(CustomCodeId version, ReferenceFileVersion mapVersion)
        {
            var ccVersion = await GetCustomCodesAsync(mapVersion);
            ICustomCode lookupArray;

            if (version == null)
            {
                lookupArray = ccVersion.FirstOrDefault();
            }
            else
            {
                // An id without an availability level is treated as the public, non-deprecated
                // build of that version.
                if (string.IsNullOrWhiteSpace(version.UserAvailabilityLevel))
                {
                    var lookupVersion = new CustomCodeId(version.Version, "Public", false);
                    lookupArray = ccVersion.FirstOrDefault(x => CustomCodeIdEqualityComparer.Instance.Equals(x.Version, lookupVersion));
                }
                else
                {
                    lookupArray = ccVersion.FirstOrDefault(x => CustomCodeIdEqualityComparer.Instance.Equals(x.Version, version));
                }
            }

            return lookupArray ?? throw new System.InvalidOperationException($"Could not resolve cc for version {version}");
        }

        public async Task<CustomCodeOverview[]> ResolveAvailableAsync(ReferenceFileVersion mapVersion)
        {
            return (await GetCustomCodesAsync(mapVersion))
                .Select(x => new CustomCodeOverview(x.Version, x.ReleaseNotes, x.ReleasedAtUtc))
                .ToArray();
        }

        public async Task<CustomCodeOverview> ResolveNewestAsync(ReferenceFileVersion mapVersion)
        {
            var ccVersions = await ResolveAvailableAsync(mapVersion);

            // Skips deprecated builds and matches "Public" case-insensitively anywhere in the
            // level text. Returns null when no build qualifies.
            return ccVersions.Where(x => !x.Version.Deprecated)
                .FirstOrDefault(x => x.Version.UserAvailabilityLevel.ToUpper().Contains("Public".ToUpper()));
        }

        private async Task<ICustomCode[]> GetCustomCodesAsync(ReferenceFileVersion mapVersion)
        {
            // Queries all repositories concurrently, flattens the results, and orders them newest
            // first. Positional picks such as FirstOrDefault depend on this order.
            return (await Task.WhenAll(_repositories.Select(x => x.GetAsync(mapVersion))))
                .SelectMany(x => x)
                .OrderByDescending(x => x.Version, CustomCodeIdComparer.Instance)
                .ToArray();
        }
    }
}
