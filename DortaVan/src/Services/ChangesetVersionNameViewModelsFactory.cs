/*
 * Builds the view models for picking a stage changeset for a car. The car's changesets of one
 * stage type are filtered by two compatibility checks, grouped by version name, and the groups are
 * ordered by the number left in that name. Each group becomes one header view model with one child
 * per changeset. Flash history is read twice: once per group to flag whether its latest release is
 * newer than what was flashed, and once at the end to pre-check the group that matches the last
 * successful flash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;

namespace DortaVan.Services
{
    public class ChangesetVersionNameViewModelsFactory : IChangesetVersionNameViewModelsFactory
    {
        private readonly ICarCompatabilityService _compatibilityService;
        private readonly IFlashHistoryService _flashHistoryService;
        private readonly IAppContext _appContext;

        public ChangesetVersionNameViewModelsFactory(
            ICarCompatabilityService carCompatabilityService,
            IFlashHistoryService flashHistoryService,
            IAppContext appContext)
        {
            _compatibilityService = carCompatabilityService;
            _flashHistoryService = flashHistoryService;
            _appContext = appContext;
        }

        public async Task<IEnumerable<ChangesetVersionNameViewModel>> CreateAsync(
            StageType stageType,
            string customCodeVersion,
            Car car,
            Action<IRadioButtonViewModel> checkedChanged)
        {
            var versionNamesGroups = GetChangesetsGroupedByVersionName(stageType, customCodeVersion, car);

            var result = new List<ChangesetVersionNameViewModel>();

            foreach (var versionNameGroup in versionNamesGroups)
            {
                // Versions are compared as System.Version, not as text, so "1.10" ranks above
                // "1.2". Each child compares its own version against this value to set its newest
                // flag.
                var newestVersion = versionNameGroup
                    .Select(v => Version.Parse(v.GetVersionNumberOrNewest()))
                    .OrderByDescending(v => v)
                    .FirstOrDefault();

                // Picks the highest version, and among equal versions the larger ReleasedAtUtc
                // string. Its Id and VersionNumber are what the group header carries.
                var lastRelease = versionNameGroup
                    .OrderByDescending(c => Version.Parse(c.GetVersionNumberOrNewest()))
                    .ThenByDescending(c => c.ReleasedAtUtc)
                    .FirstOrDefault();

                var isNew = await _flashHistoryService.IsNewerChangeset(car.Fingerprint, lastRelease);
                // A group from GroupBy always has at least one element, so lastRelease cannot be
                // null here.
                var releaseDate = ParseDate(lastRelease!.ReleasedAtUtc);

                // Uses the same ordering as lastRelease, so the first child is the changeset whose
                // id the header holds.
                var versionNumbers = versionNameGroup
                    .OrderByDescending(c => Version.Parse(c.GetVersionNumberOrNewest()))
                    .ThenByDescending(c => c.ReleasedAtUtc)
                    .Select(c => CreateVersionNumberViewModel(customCodeVersion, checkedChanged, c, newestVersion))
                    .ToList();

                result.Add(new ChangesetVersionNameViewModel(
                    stageType,
                    versionNameGroup.Key,
                    isNew,
                    releaseDate,
                    changesetId: lastRelease.Id,
                    newestVersionNumber: lastRelease.VersionNumber,
                    versionNumberViewModels: versionNumbers,
                    checkedAction: checkedChanged));
            }

            await TryToCheckLastFlashedItem(result, car);

            return result;
        }

        private static ChangesetVersionNumberViewModel CreateVersionNumberViewModel(
            string customCodeVersion,
            Action<IRadioButtonViewModel> checkedChanged,
            Changeset changeset,
            Version newestVersion)
        {
            // The shown label uses the raw VersionNumber, while the comparison below uses
            // GetVersionNumberOrNewest.
            var viewModelVersionNumber = $"v{changeset.VersionNumber}";
            // An equality check, so every changeset in the group whose version equals the maximum
            // is marked newest, not just one.
            var isNewestVersion = Version.Parse(changeset.GetVersionNumberOrNewest()).CompareTo(newestVersion) == 0;
            var viewModelReleaseNotes = CreateReleaseNotes(changeset);

            return new ChangesetVersionNumberViewModel(
                viewModelVersionNumber,
                isNewestVersion,
                viewModelReleaseNotes,
                changeset.Id,
                customCodeVersion,
                checkedChanged);
        }

        /// <summary>
        /// Lists the patches from the highest PatchNumber down. Each patch gives a header line with
        /// its local release date, then its notes or a placeholder text, then a blank line. The
        /// changeset's own notes come last. If Patches is null, only the changeset notes are
        /// returned.
        /// </summary>
        private static string CreateReleaseNotes(Changeset changeset)
        {
            var otsNotesBuilder = new StringBuilder();
            var otsPatches = changeset.Patches?.OrderByDescending(x => x.PatchNumber);
            foreach (var otsPatch in otsPatches ?? Enumerable.Empty<ChangesetPatch>())
            {
                var releaseDate = ParseDate(otsPatch.ReleasedAtUtc);
                // The format here is year-month-day, so a patch released 2021-03-05 14:07 local
                // shows as "2021-03-05".
                otsNotesBuilder.AppendLine($"{AppResources.AvailableStageVersion_OtsPatch}" + $" - {releaseDate:yyyy-MM-dd}");
                otsNotesBuilder.AppendLine(!string.IsNullOrEmpty(otsPatch.ReleaseNotes) ? otsPatch.ReleaseNotes : AppResources.AvailableStageVersion_EmptyReleaseNotes);
                otsNotesBuilder.AppendLine();
            }

            otsNotesBuilder.Append(changeset.ReleaseNotes);
            return otsNotesBuilder.ToString();
        }

        /// <summary>
        /// The version is turned into a double with the invariant culture (for example "2.5"
        /// becomes 2.5) for the custom-code compatibility check. Groups are sorted in descending
        /// order of GetOrderKey.
        /// </summary>
        private List<IGrouping<string, Changeset>> GetChangesetsGroupedByVersionName(StageType stageType, string customCodeVersion, Car car) =>
            car.Changesets.GetChangesetsByType(stageType)
            .Where(cv => _compatibilityService.IsOtsMapCompatibleWithCustomCodeVersion(car, Convert.ToDouble(cv.GetVersionNumberOrNewest(), System.Globalization.CultureInfo.InvariantCulture), customCodeVersion))
            .Where(c => _compatibilityService.IsChinaSupportedFuelVersion(car, c))
            .GroupBy(v => v.VersionName)
            .OrderByDescending(v => GetOrderKey(v.Key))
            .ToList();

        /// <summary>
        /// Checks at most one item. It prefers the group matching the last successful flash by
        /// stage type and version name. If there is no history or no match, it checks the first
        /// group only in developer mode.
        /// </summary>
        private async Task TryToCheckLastFlashedItem(List<ChangesetVersionNameViewModel> result, Car car)
        {
            if (result == null || result.Count < 1)
            {
                return;
            }

            var lastFlashHistory = await _flashHistoryService.GetLastSucceddedFlashHistoryItem(car.Fingerprint);

            if (lastFlashHistory == null)
            {
                if (_appContext.IsDeveloper())
                {
                    // Safe to index the first item because the guard above returned on an empty
                    // list.
                    result.FirstOrDefault().IsChecked = true;
                }

                return;
            }

            var newestItem = result.FirstOrDefault(r => r.StageType == lastFlashHistory.StageType && r.VersionName == lastFlashHistory.VersionName);

            if (newestItem != null)
            {
                newestItem.IsChecked = true;
                return;
            }

            if (_appContext.IsDeveloper())
            {
                result.FirstOrDefault().IsChecked = true;
            }
        }

        /// <summary>
        /// Removes "OCT" in any case and parses what is left as an integer, so "OCT12" gives 12 and
        /// "oct3" gives 3. A name that does not parse gets 0 and sorts after all positive keys.
        /// </summary>
        private int GetOrderKey(string versionName)
        {
            var validIntPart = versionName.Replace("OCT", "", StringComparison.OrdinalIgnoreCase);

            if (int.TryParse(validIntPart, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }

            return 0;
        }

        /// <summary>
        /// AssumeUniversal treats a string with no offset as UTC before it is turned into device
        /// local time. Input that cannot be parsed throws FormatException.
        /// </summary>
        private static DateTime ParseDate(string raw) =>
            DateTime.Parse(raw, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal).ToLocalTime();
    }
}
