/*
 * Lists the stock and custom map files stored for the connected car's fingerprint as selectable
 * items, and lets the user add, delete, share, mark or download maps before choosing one to flash.
 * Navigation stores the incoming arguments, reads the connected car and then builds the list, so
 * the car must be loaded before the list is built. Submit puts the chosen map's descriptor on the
 * shared flasher command, then picks the target custom code version from the map's content before
 * moving on to the version picker, flashing options or feedback. The misc menu maps localized
 * labels to actions, and most of those actions are async void and catch or report their own
 * failures.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Autofac;
using DortaVan.CustomCode.Storage.Changesets;
using DortaVan.CustomCode;
using DortaVan.Files;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using DortaVan.Localization;
using DortaVan.Models.NavigationArgs;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels;
using Xamarin.Forms;

namespace DortaVan.ViewModels;

public class CustomMapFilesPageViewModel : BaseOptionsPageViewModel
{
    private readonly INavigationService _navigationService;
    private readonly ICarDirectoryPathFactory _directoryPathFactory;
    private readonly IDCANService _dCANService;
    private readonly ICarMapPicker _carMapPicker;
    private readonly IShareService _shareService;
    private readonly IFilesService _filesService;
    private readonly IFileDescriptorRepository _fileDescriptorRepository;
    private readonly IFileDecryptor _fileDecryptor;
    private readonly IUserDialogs _userDialogs;
    private readonly ICarsService _carsService;
    private readonly IFilesZipper _filesZipper;
    private readonly ICarCompatabilityService _carCompatabilityService;
    /// <summary>
    /// Kept across navigations: a later visit whose argument is not this type keeps the previous
    /// arguments and their flasher command.
    /// </summary>
    private CustomMapFilesPageNavigationArgs _args;
    /// <summary>
    /// Set on every navigation and replaced again by the map download; the list, the item view
    /// models, sharing and deletion all read its fingerprint or the car itself.
    /// </summary>
    private Car _connectedCar;
    public ICommand MiscCommand { get; }
    public ICommand UploadCommand { get; }
    public CustomMapFilesPageViewModel(
        INavigationService navigationService,
        ICarDirectoryPathFactory directoryPathFactory,
        IDCANService dCANService,
        ICarMapPicker carMapPicker,
        IShareService shareService,
        IFilesService filesService,
        IFileDescriptorRepository fileDescriptorRepository,
        IFileDecryptor fileDecryptor,
        IUserDialogs userDialogs,
        ICarsService carsService,
        IFilesZipper filesZipper,
        ICarCompatabilityService carCompatabilityService) : base(navigationService)
    {
        MiscCommand = new TraceableCommand(MiscMenu, nameof(MiscMenu));
        UploadCommand = new TraceableCommand(UploadMap, nameof(UploadMap));
        _navigationService = navigationService;
        _directoryPathFactory = directoryPathFactory;
        _dCANService = dCANService;
        _carMapPicker = carMapPicker;
        _shareService = shareService;
        _filesService = filesService;
        _fileDescriptorRepository = fileDescriptorRepository;
        _fileDecryptor = fileDecryptor;
        _userDialogs = userDialogs;
        _carsService = carsService;
        _filesZipper = filesZipper;
        _carCompatabilityService = carCompatabilityService;
    }

    public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
    {
        // Returning to this page with a null or unrelated argument keeps the earlier _args, so the
        // flasher command built on the first visit survives.
        _args = arg as CustomMapFilesPageNavigationArgs ?? _args;
        _connectedCar = await _dCANService.GetConnectedCar();
        // Runs after the car is fetched because the list is queried by _connectedCar.Fingerprint.
        await SetOptionsAsync();
    }

    protected override async void Submit(IEnumerable<OptionalItemViewModel> selectedOptions, INavigationService navigationService)
    {
        if (selectedOptions == null || !selectedOptions.Any())
        {
            await _userDialogs.AlertAsync(
                AppResources.CustomMap_PleaseChooseMap,
                null,
                AppResources.Ok);
            return;
        }

        if (selectedOptions.Count() > 1)
        {
            await _userDialogs.AlertAsync(
                AppResources.CustomMap_PleaseSelectSingleMap,
                null,
                AppResources.Ok);
            return;
        }

        var selectedVm = selectedOptions.OfType<MapFileItemViewModel>().FirstOrDefault();

        Logger.Info("user has chosen custom map file: {filename}", selectedVm.FileDescriptor.Filename);
        // Writes onto the command held in _args, so every later branch forwards the same command
        // with this descriptor on it.
        _args.FlasherCommand.FileDescriptor = selectedVm.FileDescriptor;

        var customCodeOverviews = await _carCompatabilityService.GetCustomCodeOverviewByMapContent(_connectedCar, selectedVm.FileDescriptor);
        // Deprecated versions are dropped only for the normal path; the Femto check below still
        // matches against the full list.
        var notDeprecatedCCs = customCodeOverviews.Where(x => !x.Version.Deprecated).ToList();

        // For ECUs needing a Femto unlock, the target version is the one already installed,
        // provided the map's overviews contain it (deprecated entries included). Example:
        // installed "X" with overviews for X and Y goes ahead with X; overviews for Y only leads
        // to the feedback prompt.
        if(_connectedCar.AnyEcuReqiresFemtoUnlock)
        {
            var installedCC = CustomCodeId.FromString(_connectedCar.EcuMaster.CustomCodeVersionInstalled);
            bool hasInstalledVersion = customCodeOverviews.Any(x => x.Version.ToVersion().Equals(installedCC.ToVersion()));
            if(!hasInstalledVersion)
            {
                // Returns afterwards whatever the user answered, so nothing is flashed when the
                // installed version is not among the map's versions.
                await NavigateToFeedbackDueToMissingCustomCodeVersion(
                    AppResources.Flash_Discarded_DueToMissingCustomCode,
                    _connectedCar.EcuMaster.CustomCodeVersionInstalled);

                return;
            }

            // NOTE: The selected map content hash determines the possible CCs buuut the version installed does not comply with it, e.g. 
            // ECU is locked and the user selected a old unlocked binary - in this case the selected mapcontent dtermines the CC selection.
            _args.FlasherCommand.TargetCustomCodeVersion = installedCC.Version;
            await _navigationService.NavigateAsync(PageType.FlashingCarOptions, _args.FlasherCommand);
            return;
        }
        else if (notDeprecatedCCs.Count > 1)
        {
            // With two or more non-deprecated candidates the user chooses on the versions page,
            // which receives the same flasher command.
            var args = new CustomCodeVersionsPageNavigationArgs(notDeprecatedCCs, StageType.Custom, _args.FlasherCommand);
            await navigationService.NavigateAsync(PageType.CustomCodeVersions, args);
        }
        else
        {
            // One candidate sets its version; with none the null-conditional chain leaves
            // TargetCustomCodeVersion null and navigation still goes ahead.
            _args.FlasherCommand.TargetCustomCodeVersion = notDeprecatedCCs.FirstOrDefault()?.Version?.Version;
            await _navigationService.NavigateAsync(PageType.FlashingCarOptions, _args.FlasherCommand);
        }
    }

    /// <summary>
    /// Async void because it is run from a command; every exception is caught here, since one
    /// escaping would be unobserved. Invalid files raise DortaVanException and are reported to the
    /// user, anything else is only logged.
    /// </summary>
    private async void UploadMap()
    {
        try
        {
            // The picker receives the connected car; a null result means no file was chosen and
            // the list is left unchanged.
            var mapFile = await _carMapPicker.Pick(_connectedCar);

            if (mapFile == null)
            {
                return;
            }

            var vm = CreateViewModel(mapFile);
            // Appended to the current collection rather than re-read from storage, so the new item
            // appears without a rebuild.
            OptionalItemViewModels.Add(vm);
        }
        catch (DortaVanException ex)
        {
            Logger.Info(ex, "File is invalid");
            await _userDialogs.AlertAsync(ex.Message, null, AppResources.Ok);
        }
        catch (Exception exe)
        {
            Logger.Error(exe, "Unexpected error on map file pick");
        }
    }

    private async Task DownloadStockAndCustomMaps()
    {
        // The alert at the end is awaited inside this block, so the loading dialog is disposed
        // only after the user dismisses the completion message.
        using (var userDialog = _userDialogs.Loading(AppResources.Loading))
        {
            // Replaces the connected car with the fetched one, so the download and later list
            // queries use its VIN, maps and fingerprint.
            _connectedCar = await _carsService.FetchMaps(_connectedCar.Fingerprint);
            // Passes empty changeset collections, so only the stock map and custom maps are
            // requested; the result holds the files newly downloaded.
            var newFiles = await _filesService.DownloadFiles(
                _connectedCar.VIN,
                _connectedCar.Fingerprint,
                _connectedCar.StockMap,
                Enumerable.Empty<Changeset>(),
                _connectedCar.CustomMaps,
                Enumerable.Empty<CustomCodeChangeset>());

            await SetOptionsAsync();

            // The message format receives the number of new files, for example 2 when two maps
            // were downloaded.
            string msg = string.Format(AppResources.DownloadFileCompleted, newFiles.Count());
            await _userDialogs.AlertAsync(
                msg,
                null,
                AppResources.Ok);
        }
    }

    private async Task SetOptionsAsync()
    {
        // Descriptors of other types stored for the same fingerprint are filtered out; only stock
        // and custom map files are listed.
        var descriptors = await _filesService.GetFileDescriptorsAsync(_connectedCar.Fingerprint);
        var maps = descriptors
            .Where(x => x.Type == FileType.StockMapFile || x.Type == FileType.Custom)
            .Select(CreateViewModel)
            .ToList();
        // Replaces the whole collection, so items built earlier, including their checked state and
        // any picked uploads, are swapped for fresh ones.
        OptionalItemViewModels = new ObservableCollection<OptionalItemViewModel>(maps);
    }

    private MapFileItemViewModel CreateViewModel(FileDescriptor mapFile)
    {
        // Each item gets the shared services and the car current at creation time; later changes
        // to _connectedCar do not reach existing items.
        return new MapFileItemViewModel(
            mapFile,
            _shareService,
            _directoryPathFactory,
            _userDialogs,
            _fileDecryptor,
            _connectedCar);
    }

    private async void Delete()
    {
        // The list is materialized before removal starts, so removing items in the loop does not
        // alter the sequence being enumerated.
        var vms = OptionalItemViewModels
            .OfType<MapFileItemViewModel>()
            .Where(vm => vm.IsChecked)
            .ToList();

        if (vms.Any())
        {
            string msg = string.Format(AppResources.ConfirmFileDelete, vms.Count);
            var confirmation = await _userDialogs.ConfirmAsync(
                msg,
                null,
                AppResources.Yes,
                AppResources.No);

            if (confirmation)
            {
                foreach (var vm in vms)
                {
                    // The item leaves the visible list before its stored descriptor is deleted by
                    // fingerprint, id and type.
                    OptionalItemViewModels.Remove(vm);
                    await _fileDescriptorRepository.DeleteDescriptorAsync(
                        _connectedCar.Fingerprint,
                        vm.FileDescriptor.Id,
                        vm.FileDescriptor.Type);
                }
            }

            await _userDialogs.AlertAsync(
                AppResources.DeletionFileCompleted,
                null,
                AppResources.Ok);
        }
        else
        {
            await _userDialogs.AlertAsync(
                AppResources.SelectAtLeastOneFile,
                null,
                AppResources.Ok);
        }
    }

    private async void MiscMenu(object obj)
    {
        // Keys are localized labels, so they must differ from one another: a duplicate would make
        // the collection initializer throw. Cancel or any label not in the map runs nothing.
        Dictionary<string, Action> options = new Dictionary<string, Action>
        {
            { AppResources.Misc_Delete, Delete },
            {
                AppResources.Misc_DownloadStockAndCustomMaps, async () =>
                {
                    // This lambda becomes an async void Action, so the download failure is caught
                    // and logged here instead of escaping.
                    try
                    {
                        await DownloadStockAndCustomMaps();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Unexpected error on map download");
                    }
                }
            },
            { AppResources.Misc_MarkAll, MarkAll },
            { AppResources.Misc_Share, Share }
        };

        var res = await _userDialogs.ActionSheetAsync(AppResources.Misc_Title, AppResources.Cancel, null, null, options.Keys.ToArray());
        if (options.ContainsKey(res))
        {
            // The action is invoked without awaiting; Delete, Share and the download run on their
            // own after the menu handler returns.
            options[res].Invoke();
        }
    }

    private void MarkAll()
    {
        // Uses the mark-all command inherited from the base page view model.
        MarkAllCommand.Execute(null);
    }

    private async void Share()
    {
        var checkedMaps = OptionalItemViewModels.OfType<MapFileItemViewModel>().Where(vm => vm.IsChecked).ToList();
        if (checkedMaps.Count == 0)
        {
            await _userDialogs.AlertAsync(AppResources.SelectAtLeastOneFile, null, AppResources.Ok);
            return;
        }

        // Exactly one checked map uses the single-descriptor overload; two or more fall through to
        // the array overload below.
        if (checkedMaps.Count == 1)
        {
            var vm = checkedMaps.FirstOrDefault();

            if (vm != null)
            {
                await _shareService.Share(_connectedCar, vm.FileDescriptor);
                return;
            }
        }

        await _shareService.Share(_connectedCar, checkedMaps.Select(x => x.FileDescriptor).ToArray());
    }

    /// <summary>
    /// Returns true only when the user agrees and the feedback page is opened, and false when the
    /// prompt is dismissed.
    /// </summary>
    private async Task<bool> NavigateToFeedbackDueToMissingCustomCodeVersion(string msgResource, string missingCustomCodeVersion)
    {

        // msgResource is a format string whose placeholder receives the missing version text.
        string msg = string.Format(msgResource, missingCustomCodeVersion);

        var notify = await _userDialogs.ConfirmAsync(
            msg,
            null,
            AppResources.CustomFlash_WithMissingCustomCodeVersions_NotifyUs);

        if (notify)
        {
            var args = CreateCustomCodeMissingFeedbackNavigationArgs(missingCustomCodeVersion);
            await _navigationService.NavigateAsync(PageType.Feedback, args);
            return true;
        }

        return false;
    }

    private FeedbackPageNavigationArgs CreateCustomCodeMissingFeedbackNavigationArgs(string missingCustomCodeVersion)
    {
        // The feedback request carries the missing version both as a named property and inside the
        // fixed English message.
        return new FeedbackPageNavigationArgs
        {
            SystemSubject = SystemFeedbackSubject.CustomCodeSupportRequest,
            Subject = "Custom Code is missing",
            AdditionalProperties = new Dictionary<string, string>
            {
                ["MissingCustomCode"] = missingCustomCodeVersion
            },
            Message = "My Femto unlocked ECU cannot be flashed due to a missing Custom Code version. Please prepare " + missingCustomCodeVersion + " for me."
        };
    }
}
