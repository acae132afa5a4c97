/*
 * Lists the versions of one stage that can be chosen for the connected car, and starts flashing
 * the chosen one. On each visit it reloads the car, reuses earlier arguments when no new ones
 * arrive, and gets the item view models from a factory, with OnItemChecked as their callback.
 * OnItemChecked passes each new check to every item through PropagateChecked. Submit finds the
 * checked changeset among the car's changesets of the stage type and confirms its file exists. It
 * then fills the UniFlash-specific fields and navigates either to the options page or to the
 * warning page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using DortaVan.Helpers;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    public class StageVersionsPageViewModel : PageViewModel
    {
        readonly IDCANService _dCANService;
        readonly IFilesService _filesService;
        readonly INavigationService _navigationService;
        readonly IUserDialogs _userDialogs;
        readonly IChangesetVersionNameViewModelsFactory _changesetVersionNameViewModelsFactory;

        /// <summary>
        /// The whole collection is replaced on each navigation rather than edited, so the setter's
        /// notification rebinds the list.
        /// </summary>
        ObservableCollection<ChangesetVersionNameViewModel> _versionNameViewModels;

        Car _connectedCar;

        StageVersionsPageNavigationArgs _args;

        public ObservableCollection<ChangesetVersionNameViewModel> VersionNameViewModels
        {
            get
            {
                return _versionNameViewModels;
            }
            private set
            {
                SetProperty(ref _versionNameViewModels, value);
            }
        }

        public ICommand SubmitCommand { get; }

        public bool CanFlash
        {
            // This is computed on demand. It is re-announced after loading and after each new
            // check.
            get { return !IsBusy && _versionNameViewModels.Any(vn => vn.AnyChecked); }
        }

        public StageVersionsPageViewModel(IDCANService dCANService, IFilesService filesService, INavigationService navigationService, IUserDialogs userDialogs, IChangesetVersionNameViewModelsFactory changesetVersionNameViewModelsFactory)
        {
            _dCANService = dCANService;
            _filesService = filesService;
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _changesetVersionNameViewModelsFactory = changesetVersionNameViewModelsFactory;

            VersionNameViewModels = new ObservableCollection<ChangesetVersionNameViewModel>();

            SubmitCommand = new TraceableCommand(Submit, nameof(Submit));
        }

        public async override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // The car is read again on every visit, so Submit looks up changesets on the current
            // car.
            _connectedCar = await _dCANService.GetConnectedCar();

            // A StageVersionsPageNavigationArgs argument replaces the stored arguments. Any other
            // argument keeps the previous ones.
            _args = arg as StageVersionsPageNavigationArgs ?? _args;

            var vms = await _changesetVersionNameViewModelsFactory.CreateAsync(_args.StageType, _args.CustomCodeVersion, _connectedCar, OnItemChecked);

            VersionNameViewModels = new ObservableCollection<ChangesetVersionNameViewModel>(vms);

            // With no versions, IsBusy stays true. That keeps CanFlash false, so the submit action
            // stays unavailable.
            if (VersionNameViewModels.Count < 1)
            {
                IsBusy = true;
                await _userDialogs.AlertAsync(AppResources.StageFile_DoesntExists, null, AppResources.Ok);
            }
            else
            {
                IsBusy = false;
            }

            OnPropertyChanged(nameof(CanFlash));
        }

        void OnItemChecked(IRadioButtonViewModel vm)
        {
            // Unchecking is ignored, so only a new check spreads to the other items.
            if (!vm.IsChecked) return;

            foreach (var other in VersionNameViewModels)
            {
                // Every item, including the one just checked, is given the checked item.
                other.PropagateChecked(vm);
            }

            OnPropertyChanged(nameof(CanFlash));
        }

        private async void Submit()
        {
            // This relies on a checked item, which CanFlash requires. The id comes from the first
            // item that reports AnyChecked.
            var selectedId = VersionNameViewModels.First(vm => vm.AnyChecked).GetCheckedChangesetId();

            // The id is matched only among changesets of the page's stage type.
            var changeset = _connectedCar.Changesets
                .GetChangesetsByType(_args.StageType)
                .First(v => v.Id == selectedId);

            try
            {
                // The file is identified by the car's VIN and fingerprint together with the
                // changeset. If it is missing, nothing is navigated to.
                if (!await _filesService.Exists(_connectedCar.VIN, _connectedCar.Fingerprint, changeset))
                {
                    await _userDialogs.AlertAsync(AppResources.StageFile_DoesntExists, null, AppResources.Ok);
                    return;
                }

                // Only this command type carries a map id and a target custom-code version. Other
                // command types pass on unchanged.
                if (_args.FlasherCommand is UniFlashStageFlashCommand uniFlashStageFlashCommand)
                {
                    uniFlashStageFlashCommand.MapId = changeset.Id;
                    uniFlashStageFlashCommand.TargetCustomCodeVersion = _args.CustomCodeVersion;
                }

                // With custom options, the command itself goes to the options page. Without them,
                // the warnings for the changeset's type go to the warning page.
                if (_args.FlasherCommand.GetCustomOptions().Any())
                {
                    await _navigationService.NavigateAsync(PageType.FlashingCarOptions, _args.FlasherCommand);
                }
                else
                {
                    var navigationArgs = new FlashingCarPageNavigationArgs
                    {
                        ContinousCommand = _args.FlasherCommand,
                        WarningInfos = FlashingCarWarningInfo.GetWarningInfos(changeset.Type)
                    };

                    await _navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, navigationArgs);
                }
            }
            catch (Exception ex)
            {
                // Failures in the file check or in navigation are both logged and shown with the
                // exception's message.
                Logger.Error(ex, "Opening the flash of the selected version failed");
                await _userDialogs.AlertAsync(ex.Message, AppResources.Error_Occured, AppResources.Ok);
            }
        }
    }
}
