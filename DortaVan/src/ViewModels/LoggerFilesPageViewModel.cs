/*
 * Drives the log file list for the connected car: on navigation it loads the car and wraps each
 * passed file name in a LoggerFileItemViewModel. A misc action sheet routes to share, rename, mark
 * all or delete, and each of these works on the checked items and talks to the user through
 * dialogs. Sharing builds a menu from the exporter providers plus a settings entry, and the chosen
 * provider exports the selected files for the car's VIN. Submit is a separate delete path that
 * confirms, deletes through the service, then navigates back.
 */
using DortaVan.Files;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Exporters;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    public class LoggerFilesPageViewModel : BaseOptionsPageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly ILoggerFileService _loggerFileService;
        private readonly IExporterProvidersFactory _exporterProvidersFactory;
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IUserDialogs _userDialogs;
        private readonly IDCANService _dCANService;

        public ICommand MiscCommand { get; }

        private Car _connectedCar;
        public Car ConnectedCar
        {
            get => _connectedCar;
            private set => SetProperty(ref _connectedCar, value);
        }

        public LoggerFilesPageViewModel(
            INavigationService navigationService,
            ILoggerFileService loggerFileService,
            IExporterProvidersFactory exporterProvidersFactory,
            IDirectoryPathFactory directoryPathFactory,
            IUserDialogs userDialogs,
            IDCANService dCANService) : base(navigationService)
        {
            _navigationService = navigationService;
            _loggerFileService = loggerFileService;
            _exporterProvidersFactory = exporterProvidersFactory;
            _directoryPathFactory = directoryPathFactory;
            _userDialogs = userDialogs;
            _dCANService = dCANService;
            MiscCommand = new Command<object>(MiscMenu);
        }

        private async void MiscMenu(object obj)
        {
            // The values are of type Action, so the async entries are started without being
            // awaited, and MiscMenu returns while their dialogs are still open.
            var options = new Dictionary<string, Action>
            {
                {AppResources.Misc_Share, async () => await ShareAll() },
                {AppResources.Misc_Rename, async () => await Rename()},
                {AppResources.Misc_MarkAll, () => MarkAllCommand.Execute(null)},
                {AppResources.Misc_Delete, async () => await Delete()},
            };

            var chosenOption = await _userDialogs.ActionSheetAsync(
                title: AppResources.Misc_Title,
                cancel: AppResources.Cancel,
                buttons: options.Keys.ToArray());

            // Text that is not one of the keys, such as the cancel label, runs nothing.
            if (options.ContainsKey(chosenOption))
            {
                options[chosenOption].Invoke();
            }
        }

        protected override async void Submit(IEnumerable<OptionalItemViewModel> selectedOptions, INavigationService navigationService)
        {
            if (selectedOptions?.Select(s => s.Option).Count() < 1)
            {
                await _userDialogs.AlertAsync(AppResources.LoggerFiles_Share_SelectAtLeastOne, okText: AppResources.Ok);
                return;
            }

            if (await _userDialogs.ConfirmAsync(AppResources.LoggerFiles_ConfirmDelete,
                okText: AppResources.Yes,
                cancelText: AppResources.No))
            {
                // Deletes by file name under the connected car's VIN, which relies on
                // OnNavigatedToAsync having already set ConnectedCar.
                await _loggerFileService.DeleteLogFilesAsync(ConnectedCar.VIN, selectedOptions?.Select(s => s.Option).ToArray() ?? Array.Empty<string>());

                await _userDialogs.AlertAsync(AppResources.LoggerFiles_DeletionCompleted, okText: AppResources.Ok);

                //Nav back if file(s) were deleted
                await navigationService.NavigateToPreviousAsync();
            }
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // The car is loaded before the items, so every later rename, delete and export can use
            // its VIN.
            ConnectedCar = await _dCANService.GetConnectedCar();

            // Only a sequence of file names replaces the list; any other argument keeps the
            // current items. Each new item gets ShareAll as its share action.
            if (arg is IEnumerable<string> files)
            {
                var vms = files.Select(s => new LoggerFileItemViewModel(s, ShareAll));
                OptionalItemViewModels = new System.Collections.ObjectModel.ObservableCollection<OptionalItemViewModel>(vms);
            }

            await base.OnNavigatedToAsync(previousPage, arg);
        }

      private async Task Rename()
        {
            // Exactly one checked file is required: more than one, or none, ends with an alert
            // before any prompt is shown.
            var chosen = OptionalItemViewModels.OfType<LoggerFileItemViewModel>().Where(x => x.IsChecked).ToList();
            if (chosen.Count > 1)
            {
                await _userDialogs.AlertAsync(AppResources.LoggerFiles_PleaseSelectSingleFile, okText: AppResources.Ok);
                return;
            }

            if (!chosen.Any())
            {
                await _userDialogs.AlertAsync(AppResources.LoggerFiles_Share_SelectAtLeastOne, okText: AppResources.Ok);
                return;
            }

            var file = chosen.First();

            var sizePrompt = await _userDialogs.PromptAsync(new PromptConfig()
            {
                InputType = InputType.Name,
                OkText = AppResources.Map_Rename_Ok,
                Title = AppResources.Map_Rename_Title,
                Text = file.Option
            });

            // A cancelled prompt or a blank name ends without a message.
            if (sizePrompt.Ok && !string.IsNullOrWhiteSpace(sizePrompt.Text))
            {

                // The new name is checked only against the names in this list, by exact
                // case-sensitive equality. The file's own current name counts too, so an unchanged
                // name is refused.
                if (OptionalItemViewModels.OfType<LoggerFileItemViewModel>().Any(x => x.Option == sizePrompt.Text))
                {
                    await _userDialogs.AlertAsync(AppResources.LoggerFiles_CannotRenameFileAlreadyExists, okText: AppResources.Ok);
                    return;
                }

                var confirmString = AppResources.LoggerFiles_ConfirmRename + file.Option + " -> " + sizePrompt.Text;
                if (await _userDialogs.ConfirmAsync(confirmString, okText: AppResources.Yes, cancelText: AppResources.No))
                {
                    await file.RenameAsync(ConnectedCar.VIN, sizePrompt.Text, _loggerFileService);
                }
            }
        }

        private async Task Delete()
        {
            var @checked = OptionalItemViewModels.OfType<LoggerFileItemViewModel>().Where(x => x.IsChecked).ToList();
            if (!@checked.Any())
            {
                await _userDialogs.AlertAsync(AppResources.LoggerFiles_Share_SelectAtLeastOne, okText: AppResources.Ok);
                return;
            }

            if (await _userDialogs.ConfirmAsync(
                message: AppResources.LoggerFiles_ConfirmDelete,
                okText: AppResources.Yes,
                cancelText: AppResources.No))
            {
                // Files are deleted one at a time, and each row is removed right after its own
                // delete, so an exception partway through keeps the rows not yet reached.
                foreach (var vm in @checked)
                {
                    await vm.DeleteAsync(ConnectedCar.VIN, _loggerFileService);
                    OptionalItemViewModels.Remove(vm);
                }
            }
        }

        private async Task ShareAll()
        {
            var @checked = OptionalItemViewModels.OfType<LoggerFileItemViewModel>().Where(vm => vm.IsChecked).ToList();
            if (!@checked.Any())
            {
                await _userDialogs.AlertAsync(AppResources.LoggerFiles_Share_SelectAtLeastOne, okText: AppResources.Ok);
                return;
            }

            var optionsProvider = await GetShareOptionProviders(@checked.Select(s => s.Option).ToArray());

            var chosenOption = await _userDialogs.ActionSheetAsync(
                title: AppResources.Log_Share_Title,
                cancel: AppResources.Cancel,
                buttons: optionsProvider.Keys.ToArray());

            if (optionsProvider.ContainsKey(chosenOption))
            {
                await optionsProvider[chosenOption].Invoke();
            }
        }

        /// <summary>
        /// Maps a label for each exporter type, translated from the key Log_Share_ plus the type,
        /// to an export of the selected files, then adds a settings entry. Labels must be distinct,
        /// since both ToDictionary and Add throw on a duplicate key.
        /// </summary>
        private async Task<Dictionary<string, Func<Task>>> GetShareOptionProviders(string[] selectedItems)
        {
            var providers = await _exporterProvidersFactory.Create();
            var options = providers
                .ToDictionary(x => TranslateHelper.GetString($"Log_Share_{x.Type}"), x => (Func<Task>) (() => ExportFiles(x, selectedItems)));
            options.Add(AppResources.Log_Share_Configuration, async () =>
            {
                await _navigationService.NavigateAsync(PageType.Settings);
            });

            return options;
        }

        private async Task ExportFiles(IExporterProvider provider, string[] selectedItems)
        {
            // A non-null result from Validate is an error message; it is shown and nothing is
            // exported.
            var validation = provider.Validate(selectedItems);
            if (validation != null)
            {
                await _userDialogs.AlertAsync(validation, AppResources.Error, AppResources.Ok);
                return;
            }

            try
            {
                IsBusy = true;
                string result;
                // The loading dialog is disposed as soon as Export finishes, before any follow-up
                // dialog appears.
                using (_userDialogs.Loading(AppResources.Spoolstreet_Sending_Loading))
                {
                    result = await provider.Export(ConnectedCar.VIN, selectedItems);
                }

                // A non-empty result is treated as a link: it is copied to the clipboard and, if
                // the user agrees, opened. A result that is not a valid absolute URI makes new Uri
                // throw, and the general catch turns that into the generic error alert.
                if (!string.IsNullOrEmpty(result))
                {
                    await Clipboard.SetTextAsync(result);
                    if (await _userDialogs.ConfirmAsync(AppResources.Log_Share_Success_Link, null,
                        AppResources.Yes,
                        AppResources.No))
                    {
                        await Launcher.OpenAsync(new Uri(result));
                    }
                }
            }
            catch (DortaVanException e)
            {
                Logger.Warn(e, "Error while exporting log to external provider");

                // For this exception type the message itself is shown to the user; any other
                // exception gets the generic error text instead.
                await _userDialogs.AlertAsync(e.Message, okText: AppResources.Ok);
                return;
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Error while exporting log to external provider");

                await _userDialogs.AlertAsync(AppResources.Error_Occured, okText: AppResources.Ok);
                return;
            }
            finally
            {
                // IsBusy is reset on every exit path, including the early returns inside the catch
                // blocks.
                IsBusy = false;
            }
        }
    }
}
