/*
 * Lets the user pick one custom code version from those passed in by navigation, then hands the
 * choice to the next flashing step. On arrival it reads the connected car and turns each version
 * in the navigation args into an item view model. It flags the first item by comparing it with the
 * ECU's applied and installed versions, and preselects the item matching the last successful
 * flash. Each item reports checks back through OnItemChecked, which propagates the selection and
 * refreshes CanProceed. Submit reads the checked item and routes to flashing options or to stage
 * versions, depending on the stage type and command.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using NLog;
using System;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace DortaVan.ViewModels
{
    public class CustomCodeVersionsPageViewModel : PageViewModel
    {
       private readonly IFlashHistoryService _flashHistoryService;
        private readonly IDCANService _dCANService;
        private readonly IFilesService _filesService;
        private readonly INavigationService _navigationService;
        private readonly IAppContext _appContext;
        private readonly ICarCompatabilityService _carCompatabilityService;
        private readonly IUserDialogs _userDialogs;
        private readonly ICustomCodeVersionInfoFactory _customCodeVersionInfoFactory;

        /// <summary>
        /// Replaced as a whole on each navigation rather than edited in place, so the setter raises
        /// the change for the bound list.
        /// </summary>
        private ObservableCollection<CustomCodeVersionInfoViewModel> _customCodeVersionInfoViewModels;
        /// <summary>
        /// Kept across navigations: an arg of another type leaves the previous args in place.
        /// </summary>
        private CustomCodeVersionsPageNavigationArgs _args;
        private Car _connectedCar;

        public ObservableCollection<CustomCodeVersionInfoViewModel> CustomCodeVersionInfoViewModels
        {
            get => _customCodeVersionInfoViewModels;
            private set => SetProperty(ref _customCodeVersionInfoViewModels, value);
        }

        #region commands

        public ICommand SubmitCommand { get; }

        #endregion

        /// <summary>
        /// Computed on every read, so it must be raised by hand whenever IsBusy or an item's check
        /// state changes, as OnNavigatedToAsync and OnItemChecked do.
        /// </summary>
        public bool CanProceed
        {
            get => !IsBusy && _customCodeVersionInfoViewModels.Any(vn => vn.IsChecked);
        }

        public CustomCodeVersionsPageViewModel(
            IFlashHistoryService flashHistoryService,
            IDCANService dCANService,
            IFilesService filesService,
            INavigationService navigationService,
            IAppContext appContext,
            ICarCompatabilityService carCompatabilityService,
            IUserDialogs userDialogs,
            ICustomCodeVersionInfoFactory customCodeVersionInfoFactory
        )
        {
            _flashHistoryService = flashHistoryService;
            _dCANService = dCANService;
            _filesService = filesService;
            _navigationService = navigationService;
            _appContext = appContext;
            _carCompatabilityService = carCompatabilityService;
            _userDialogs = userDialogs;
            _customCodeVersionInfoFactory = customCodeVersionInfoFactory;

            CustomCodeVersionInfoViewModels = new ObservableCollection<CustomCodeVersionInfoViewModel>();

            SubmitCommand = new TraceableCommand(Submit, nameof(Submit));
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            _connectedCar = await _dCANService.GetConnectedCar();
            // At least one navigation must supply these args before CreateViewModels runs, since
            // that method reads _args without a null check.
            _args = arg as CustomCodeVersionsPageNavigationArgs ?? _args;

            var viewModels = await CreateViewModels();

            
            CustomCodeVersionInfoViewModels = new ObservableCollection<CustomCodeVersionInfoViewModel>(viewModels);

            // CanProceed depends on IsBusy, so its change is raised right after IsBusy is cleared.
            IsBusy = false;
            OnPropertyChanged(nameof(CanProceed));
        }

        private async Task<IReadOnlyList<CustomCodeVersionInfoViewModel>> CreateViewModels()
        {
            var customCodeVersions = _args.CustomCodeVersions;

            var viewModels = new List<CustomCodeVersionInfoViewModel>();
            foreach (var c in customCodeVersions)
            {

                // Only the first version can be flagged. That happens when its version string
                // differs, ignoring case, from both the applied and the installed custom code on
                // the ECU, and the stage type is not Custom. Every other item gets false.
                var isAlreadyFlashed = false;
                if (c.Version.Version != null)
                {
                    // IndexOf returns the first equal element, so with duplicate entries only the
                    // first occurrence passes this test.
                    if (customCodeVersions.IndexOf(c) == 0)
                    {
                        // A missing EcuMaster is compared as an empty string, so any non-empty
                        // version counts as different.
                        if (!c.Version.Version.Equals(_connectedCar.EcuMaster?.CustomCodeApplied ?? "",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            if (!c.Version.Version.Equals(_connectedCar.EcuMaster?.CustomCodeVersionInstalled ?? "",
                                    StringComparison.OrdinalIgnoreCase))
                            {
                                if (_args.StageType != StageType.Custom)
                                {
                                   isAlreadyFlashed = true;
                                }
                            }
                                
                        }
                            
                    }
                        
                        
                }



                // A null or empty timestamp gives no date. Otherwise the string is parsed with the
                // invariant culture and treated as UTC when it carries no offset. A malformed
                // string throws from DateTime.Parse.
                var releasedAtDate = string.IsNullOrEmpty(c.ReleasedAtUtc) ?
                    (DateTime?) null : DateTime.Parse(c.ReleasedAtUtc, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                // OnItemChecked is handed to every item so that checking one can update the others
                // and CanProceed.
                var vm = new CustomCodeVersionInfoViewModel(c.Version, isAlreadyFlashed, c.ReleaseNotes, releasedAtDate, OnItemChecked);
                viewModels.Add(vm);
            }

            // Preselection runs on the finished list before it is published to
            // CustomCodeVersionInfoViewModels.
            await TryToCheckLastFlashedItem(viewModels);

            return viewModels;
        }

        private async Task TryToCheckLastFlashedItem(List<CustomCodeVersionInfoViewModel> result)
        {
            // The last successful flash for the connected car's fingerprint is fetched before the
            // list is checked, so the service is called even when there are no items.
            var lastFlashHistory = await _flashHistoryService.GetLastSucceddedFlashHistoryItem(_dCANService.ConnectedCarFingerprint);

            if ((result == null) || (result.Count < 1) || (lastFlashHistory == null))
            {
                return;
            }

            // With no recorded version only developers get a default: the first item is checked
            // and the name lookup below still runs.
            if (string.IsNullOrWhiteSpace(lastFlashHistory?.CustomCodeVersion))
            {
                if (!_appContext.IsDeveloper())
                {
                    return;
                }
                else
                {
                    result.FirstOrDefault().IsChecked = true;
                }
            }

            // Names are compared with ==, which is ordinal and case-sensitive, unlike the
            // case-insensitive comparison in CreateViewModels.
            var version = result.FirstOrDefault(r => r.CustomCodeVersionName == lastFlashHistory.CustomCodeVersion);

            if (version != null)
            {
                version.IsChecked = true;
            }
            else
            {
                // No match: developers fall back to the first item, and everyone else is left with
                // nothing checked.
                if (_appContext.IsDeveloper())
                {
                    result.FirstOrDefault().IsChecked = true;
                    return;
                }
            }
        }

        private void OnItemChecked(IRadioButtonViewModel vm)
        {
            // Unchecks are ignored; only a newly checked item drives propagation.
            if (!vm.IsChecked) return;

            foreach (var stageVersionInfoViewModel in CustomCodeVersionInfoViewModels)
                stageVersionInfoViewModel.PropagateChecked(vm);

            OnPropertyChanged(nameof(CanProceed));
        }

        private async void Submit()
        {
            // First throws InvalidOperationException when no item is checked, so this must only
            // run once one is.
            var ccDest = CustomCodeVersionInfoViewModels.First(vm => vm.IsChecked).CustomCodeVersionName;

            // A Custom stage whose command is an ICustomMapFlashCommand gets the chosen version
            // written onto the command and skips stage selection. A Custom stage with any other
            // command type still goes to StageVersions.
            if (_args.StageType == StageType.Custom && _args.FlasherCommand is ICustomMapFlashCommand cmd)
            {
                cmd.TargetCustomCodeVersion = ccDest;

                await _navigationService.NavigateAsync(PageType.FlashingCarOptions, _args.FlasherCommand);
            }
            else
            {
                // All other cases carry the stage type, the command and the chosen version forward
                // to the stage versions page.
                var stageVersionsPageNavigationArgs = new StageVersionsPageNavigationArgs(_args.StageType, _args.FlasherCommand, ccDest);

                await _navigationService.NavigateAsync(PageType.StageVersions, stageVersionsPageNavigationArgs);
            }
        }
    }
}
