/*
 * Finds the custom code changesets the connected car offers for a given PST version, and builds
 * the content object for one chosen changeset. Both public methods fetch the car from the DCAN
 * service on every call and match each changeset's Swfl against descriptor.Pst with IsEqual.
 * GetAvailableAsync also filters by the user's role and by whether the file exists in storage,
 * then keeps one entry per version.
 */
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Storage.Changesets;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.User;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ILogger = NLog.ILogger;

namespace DortaVan.Flasher.Services.CustomCode
{
    public class CustomCodeChangesetContentRepository : ICustomCodeChangesetContentRepository
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IDCANService _dCANService;
        private readonly IFilesService _filesService;
        private readonly IAppContext _appContext;

        public CustomCodeChangesetContentRepository(
            IDCANService dCANService, 
            IFilesService filesService,
            IAppContext appContext)
        {
            _dCANService = dCANService;
            _filesService = filesService;
            _appContext = appContext;
        }

        public async Task<CustomCodeChangesetContent> GetAsync(
            CustomCodeId key, 
            ReferenceFileVersion descriptor)
        {
            var car = await _dCANService.GetConnectedCar();

            // The key is compared against an id rebuilt from version and availability level only,
            // using the shared comparer. A null changeset collection yields null through ?. and
            // ends in the InvalidOperationException below. Among several matches, the first in
            // collection order wins.
            var ccc = car.CustomCodeChangesets?.Where(x =>
                CustomCodeIdEqualityComparer.Instance.Equals(
                    new CustomCodeId(x.CustomCodeVersion, x.UserAvailabilityLevel),
                    key))
                .Where(x => IsEqual(x.Swfl, descriptor.Pst))
                .FirstOrDefault();

            if (ccc == null)
            {
                throw new InvalidOperationException($"Could not resolve ccc changeset by given key {key}");
            }

            // Passes a delegate instead of the file bytes, so storage is read only when the
            // content invokes it, using the car and changeset captured here.
            return new CustomCodeChangesetContent(key, () => _filesService.GetData(car.VIN, car.Fingerprint, ccc), ccc.Deprecated, ccc.VinAddresses, ccc.ReleaseNotes, ccc.LabasOffsets, ccc.ReleasedAtUtc, ccc.Id);
        }

        public async Task<CustomCodeId[]> GetAvailableAsync(ReferenceFileVersion descriptor)
        {
            var car = await _dCANService.GetConnectedCar();

            var result = new List<CustomCodeId>();

            // A null car or a null collection gives an empty loop, so the car.VIN reads below are
            // reached only with a non-null car.
            var cccSelection = car?.CustomCodeChangesets
                               ?? new CustomCodeChangesetCollection(Array.Empty<CustomCodeChangeset>());

            foreach (var ccc in cccSelection)
            {
                if (!string.IsNullOrWhiteSpace(ccc.UserAvailabilityLevel) && IsEqual(ccc.Swfl, descriptor.Pst))
                {
                    // Levels other than Public require the current user to hold a matching custom
                    // code role.
                    if (ccc.UserAvailabilityLevel != "Public" && !_appContext.IsInCustomCodeRole(ccc.UserAvailabilityLevel))
                    {
                        continue;
                    }

                    if (!(await _filesService.Exists(car.VIN, car.Fingerprint, ccc)))
                    {
                        Logger.Warn("Skipping ccc [{CustomCodeChangeset}] due to not existing file in storage", ccc);
                        continue;
                    }

                    result.Add(
                        new CustomCodeId(
                            ccc.CustomCodeVersion,
                            ccc.UserAvailabilityLevel,
                            ccc.Deprecated));
                }
            }

            return GetUniqueEntriesBasedOnUserAvailabilityLevel(result);
        }

        /// <summary>
        /// PST ids are matched as hex text. second.Id is formatted with X and no zero padding, so
        /// 255 becomes FF, which matches an id of ff or FF but not 00FF. Major, minor and patch
        /// must also be equal.
        /// </summary>
        private static bool IsEqual(UNI_Flash.SweVersion one, DortaVan.CustomCode.Models.SweVersion second)
        {
            return one.Id.ToUpper() == second.Id.ToString("X").ToUpper()
                   && one.Major == second.Major
                   && one.Minor == second.Minor
                   && one.Patch == second.Patch;
        }

        private CustomCodeId[] GetUniqueEntriesBasedOnUserAvailabilityLevel(List<CustomCodeId> customCodeIds)
        {
            // For each version, the entry with the lowest priority index wins, and ties go to the
            // alphabetically first level. IndexOf returns -1 for a level not in this list, so such
            // a level sorts ahead of Public. Example: Beta and Public for one version keep Public.
            var priorityList = new List<string>() { "Public", "Beta", "Alpha", "Developer" };
            CustomCodeId[] output = customCodeIds.GroupBy(item => item.Version)
        .Select(group => group.OrderBy(item => priorityList.IndexOf(item.UserAvailabilityLevel))
                             .ThenBy(item => item.UserAvailabilityLevel)
                             .First())
        .ToArray();
            return output;
        }
    }
}
