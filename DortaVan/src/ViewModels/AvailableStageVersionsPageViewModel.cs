/*
 * Builds the list of stage versions the connected car can be flashed with, and starts flashing the
 * one the user picks. On navigation, OnNavigatedToAsync passes the navigation arguments to
 * CreateViewModels. That method filters the changesets, groups them by version name into
 * VersionNameViewModel groups that hold VersionNumberViewModel rows, and preselects a group from
 * flash history. Groups and rows share OnItemChecked as their check callback, which lets every
 * group react and refreshes CanFlash. Submit reads the checked changeset id, confirms its file
 * exists, and hands the flasher command to either the options page or the warning page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    public class AvailableStageVersionsPageViewModel : PageViewModel
    {
        private readonly IFlashHistoryService _flashHistoryService;
        private readonly IDCANService _dCANService;
        private readonly IFilesService _filesService;
        private readonly INavigationService _navigationService;
        private readonly IAppContext _appContext;
        private readonly ICarCompatabilityService _carCompatabilityService;
        private readonly IUserDialogs _userDialogs;

        private ObservableCollection<VersionNameViewModel> _versionNameViewModels;
        /// <summary>
        /// Kept across navigations: when the page is entered again with an argument of another
        /// type, the arguments from the previous visit are reused.
        /// </summary>
        private AvailableStageVersionsPageNavigationArgs _args;

        public ObservableCollection<VersionNameViewModel> VersionNameViewModels
        {
            get => _versionNameViewModels;
            private set => SetProperty(ref _versionNameViewModels, value);
        }

        public ICommand SubmitCommand { get; }
        /// <summary>
        /// False while busy or while no group reports a checked item; on an empty collection Any
        /// returns false, so nothing can be flashed.
        /// </summary>
        public bool CanFlash => IsBusy == false && _versionNameViewModels.Any(vn => vn.AnyChecked);

        public AvailableStageVersionsPageViewModel(IFlashHistoryService flashHistoryService,
            IDCANService dCANService,
            IFilesService filesService,
            INavigationService navigationService,
            IAppContext appContext,
            ICarCompatabilityService carCompatabilityService,
            IUserDialogs userDialogs)
        {
            _flashHistoryService = flashHistoryService;
            _dCANService = dCANService;
            _filesService = filesService;
            _navigationService = navigationService;
            _appContext = appContext;
            _carCompatabilityService = carCompatabilityService;
            _userDialogs = userDialogs;

            VersionNameViewModels = new ObservableCollection<VersionNameViewModel>();
            SubmitCommand = new Command(Submit);
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            _args = arg as AvailableStageVersionsPageNavigationArgs ?? _args;
            var viewModels = await CreateViewModels(_args.StageType, _args.Versions, _args.CompatibleCustomCodeVersion);
            VersionNameViewModels = new ObservableCollection<VersionNameViewModel>(viewModels);

            // An empty list sets IsBusy to true, which keeps CanFlash false, before telling the
            // user that no stage file exists.
            if (VersionNameViewModels.Count < 1)
            {
                IsBusy = true;
                await _userDialogs.AlertAsync(AppResources.StageFile_DoesntExists, okText: AppResources.Ok);
            }
            else
            {
                IsBusy = false;
            }

            // CanFlash is computed, so its change must be raised by hand after IsBusy and the
            // collection are updated.
            OnPropertyChanged(nameof(CanFlash));
        }

        private async Task<IReadOnlyList<VersionNameViewModel>> CreateViewModels(
            StageType stageType,
            IReadOnlyList<Changeset> versions,
            string compatibleCustomCodeVersion)
        {
            // Only changesets that IsChinaSupportedFuelVersion accepts for the connected car
            // remain. Groups are keyed by VersionName in first-seen order, then sorted by
            // GetOrderKey, highest first; the sort is stable, so equal keys keep that order.
            var connectedCar = await _dCANService.GetConnectedCar();
            var groups = versions
                .Where(c => _carCompatabilityService.IsChinaSupportedFuelVersion(connectedCar, c))
                .GroupBy(v => v.VersionName)
                .OrderByDescending(v => GetOrderKey(v.Key));

            var result = new List<VersionNameViewModel>();
            foreach (var versionNameGroup in groups)
            {
                // The highest parsed version number in the group; rows whose number equals it are
                // flagged as new below. Version.Parse throws FormatException for a string it
                // cannot read.
                var newestVersion = versionNameGroup
                    .Select(v => Version.Parse(v.GetVersionNumberOrNewest()))
                    .OrderByDescending(v => v)
                    .FirstOrDefault();

                // The group's representative changeset: the highest version, and among equal
                // versions the one whose ReleasedAtUtc string sorts last. Its id, version number
                // and release date describe the whole group.
                var lastRelease = versionNameGroup.OrderByDescending(c => Version.Parse(c.GetVersionNumberOrNewest()))
                    .ThenByDescending(c => c.ReleasedAtUtc)
                    .FirstOrDefault();

                var isNewer = await _flashHistoryService.IsNewerChangeset(_dCANService.ConnectedCarFingerprint, lastRelease);

                // Parsed with invariant formatting and read as UTC when the string carries no
                // zone, then converted to the device's local time.
                var allOptions = DateTime.Parse(lastRelease.ReleasedAtUtc, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal).ToLocalTime();

                // Rows use the same ordering as lastRelease, so the first row is the group's
                // representative.
                var versionsViewModels = versionNameGroup.OrderByDescending(c => Version.Parse(c.GetVersionNumberOrNewest()))
                    .ThenByDescending(c => c.ReleasedAtUtc)
                    .Select(c =>
                    {
                        // Null or empty release notes fall back to a localized placeholder text.
                        var versionReleaseNotes = !string.IsNullOrEmpty(c.ReleaseNotes) ? c.ReleaseNotes : AppResources.AvailableStageVersion_EmptyReleaseNotes;
                        // The label uses the raw VersionNumber, while every comparison uses
                        // GetVersionNumberOrNewest.
                        var versionNumber = $"v{c.VersionNumber}";
                        var isNewVersion = Version.Parse(c.GetVersionNumberOrNewest()).CompareTo(newestVersion) == 0;
                        return new VersionNumberViewModel(
                            versionNumber,
                            isNewVersion,
                            versionReleaseNotes,
                            c.Id,
                            compatibleCustomCodeVersion,
                            OnItemChecked);
                    })
                    .ToList();

                result.Add(new VersionNameViewModel(
                    stageType,
                    versionNameGroup.Key,
                    isNewer,
                    allOptions,
                    lastRelease.Id,
                    lastRelease.VersionNumber,
                    versionsViewModels,
                    OnItemChecked));
            }

            await TryToCheckLastFlashedItem(result);

            return result;
        }

        private int GetOrderKey(string versionName)
        {
            // Strips "OCT" in any letter case and parses the rest as an integer. "OCT16" gives 16
            // and "oct9" gives 9, so OCT16 ranks above OCT9, where plain string order would put it
            // below. Names that are not numbers after stripping get 0.
            if (int.TryParse(versionName.Replace("OCT", "", StringComparison.OrdinalIgnoreCase), NumberStyles.Integer, CultureInfo.InvariantCulture, out int converted))
            {
                return converted;
            }

            return 0;
        }

        private async Task TryToCheckLastFlashedItem(List<VersionNameViewModel> result)
        {
            if (result == null || result.Count < 1)
            {
                return;
            }

            // First we select cell, which has last flased changeset version like: "OCT16"
            var lastFlashHistory = await _flashHistoryService.GetLastSucceddedFlashHistoryItem(_dCANService.ConnectedCarFingerprint);
            if (lastFlashHistory == null)
            {
                // No history, preselect topmost item for developers
                if (_appContext.IsDeveloper())
                {
                    // The list is known to be non-empty here, so FirstOrDefault returns the
                    // topmost group.
                    result.FirstOrDefault().IsChecked = true;
                }

                return;
            }

            // A group matches only when both its stage type and its version name equal those of
            // the last successful flash. Without a match, only developers get the topmost group
            // checked.
            var lastSelectedVersionName = result.FirstOrDefault(
                r => r.StageType == lastFlashHistory.StageType &&
                     r.VersionName == lastFlashHistory.VersionName);
            if (lastSelectedVersionName != null)
            {
                lastSelectedVersionName.IsChecked = true;
            }
            else if (_appContext.IsDeveloper())
            {
                result.FirstOrDefault().IsChecked = true;
            }
        }

        private void OnItemChecked(IRadioButtonViewModel vm)
        {
            // Unchecking is ignored, so a cleared item touches neither the other groups nor
            // CanFlash.
            if (vm.IsChecked == false)
            {
                return;
            }

            // Every group receives the newly checked item through PropagateChecked, including the
            // group that raised it.
            foreach (var item in VersionNameViewModels)
            {
                item.PropagateChecked(vm);
            }

            OnPropertyChanged(nameof(CanFlash));
        }

        private async void Submit()
        {
            // First throws InvalidOperationException when no group is checked. The id is then
            // looked up in the unfiltered argument list, which contains every changeset shown.
            var selectedId = VersionNameViewModels.First(vm => vm.AnyChecked).GetCheckedChangesetId();
            var changeset = _args.Versions.First(v => v.Id == selectedId);
            // If the stage file is not present for the car's fingerprint, the user is alerted and
            // no navigation happens.
            if (await _filesService.Exists(_dCANService.ConnectedCarFingerprint, changeset) == false)
            {
                await _userDialogs.AlertAsync(AppResources.StageFile_DoesntExists, okText: AppResources.Ok);
                return;
            }

            // Only a UniFlashStageFlashCommand receives the chosen map id and the custom code
            // version; other commands are passed on unchanged.
            if (_args.FlasherCommand is UniFlashStageFlashCommand uniCommand)
            {
                uniCommand.MapId = changeset.Id;
                uniCommand.TargetCustomCodeVersion = _args.CompatibleCustomCodeVersion;
            }

            // Commands with custom options go to the options page first. All others go straight to
            // the warning page, with warnings chosen by the changeset type.
            if (_args.FlasherCommand.GetCustomOptions().Any())
            {
                await _navigationService.NavigateAsync(PageType.FlashingCarOptions, _args.FlasherCommand);
            }
            else
            {
                var args = new FlashingCarPageNavigationArgs
                {
                    ContinousCommand = _args.FlasherCommand,
                    WarningInfos = Helpers.FlashingCarWarningInfo.GetWarningInfos(changeset.Type)
                };
                await _navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, args);
            }
        }
    }
}
