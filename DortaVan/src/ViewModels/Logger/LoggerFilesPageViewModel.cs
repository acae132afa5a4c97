/*
 * Lists the connected car's log files as checkable items and offers share, rename, mark-all and
 * delete through an action sheet. On navigation it fetches the car and its file names, and it
 * rebuilds the item list only when the set of names has changed. Sharing collects the checked
 * names, builds one menu entry per exporter provider plus a settings entry, and runs the chosen
 * export, copying any returned link to the clipboard. The car fetched on navigation is kept in a
 * field, and its VIN scopes every later file operation, so those operations depend on navigation
 * having run first.
 */
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Exporters;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.Flasher.Services.Cars;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using ListView = Xamarin.Forms.ListView;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerFilesPageViewModel : BaseOptionsPageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly ILoggerFileService _loggerFileService;
        private readonly IExporterProvidersFactory _exporterProvidersFactory;
        private readonly ICarDirectoryPathFactory _directoryPathFactory;
        private readonly IUserDialogs _userDialogs;
        private readonly IDCANService _dCANService;

        public ICommand MiscCommand { get; }

        /// <summary>
        /// Set in OnNavigatedToAsync; every file service call and export reads its VIN.
        /// </summary>
        private Car _connectedCar;

        public LoggerFilesPageViewModel(
            INavigationService navigationService,
            ILoggerFileService loggerFileService,
            IExporterProvidersFactory exporterProvidersFactory,
            ICarDirectoryPathFactory directoryPathFactory,
            IUserDialogs userDialogs,
            IDCANService dCANService
        ) : base(navigationService)
        {
            _navigationService = navigationService;
            _loggerFileService = loggerFileService;
            _exporterProvidersFactory = exporterProvidersFactory;
            _directoryPathFactory = directoryPathFactory;
            _userDialogs = userDialogs;
            _dCANService = dCANService;

            MiscCommand = new TraceableCommand(MiscMenu, nameof(MiscMenu));
        }

        private async void MiscMenu(object obj)
        {
            // The async entries are stored as Action, so they run as async void: Invoke returns at
            // their first await and this method does not wait for share, rename or delete to
            // finish.
            var options = new Dictionary<string, Action>
            {
                {
                    AppResources.Misc_Share,
                    async () => { await ShareAll(); }
                },
                {
                    AppResources.Misc_Rename,
                    async () => { await Rename(); }
                },
                {
                    AppResources.Misc_MarkAll,
                    () => { MarkAllCommand.Execute(null); }
                },
                {
                    AppResources.Misc_Delete,
                    async () => { await Delete(); }
                }
            };

            string option = await _userDialogs.ActionSheetAsync(AppResources.Misc_Title, AppResources.Cancel, null, null, options.Keys.ToArray());

            // Only a label from the dictionary runs an action; the Cancel text or any other result
            // does nothing.
            if (options.ContainsKey(option))
            {
                options[option].Invoke();
            }
        }

        protected override async void Submit(IEnumerable<OptionalItemViewModel> selectedOptions, INavigationService navigationService)
        {
            // Deletes the files chosen through the base class selection after a count check and a
            // confirmation, then goes back to the previous page; with three selected, for example,
            // the confirmation text is formatted with 3.
            var items = selectedOptions?.Select(s => s.Option);

            if (items.Count() < 1)
            {
                await _userDialogs.AlertAsync(AppResources.SelectAtLeastOneFile, null, AppResources.Ok);
                return;
            }

            var content = string.Format(AppResources.ConfirmFileDelete, items?.Count());
            if (!await _userDialogs.ConfirmAsync(content, null, AppResources.Yes, AppResources.No))
            {
                return;
            }

            await _loggerFileService.DeleteLogFilesAsync(_connectedCar.VIN, items?.ToArray() ?? new string[] { });
            await _userDialogs.AlertAsync(AppResources.DeletionFileCompleted, null, AppResources.Ok);
            await navigationService.NavigateToPreviousAsync(arg:null);
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            _connectedCar = await _dCANService.GetConnectedCar();

            var fileNames = await _loggerFileService.GetLogFileNamesAsync(_connectedCar.VIN);

            // The existing list is kept when the counts match and every fetched name is among the
            // current options. For example, current {a, b} and fetched {b, a} keep the items and
            // their checked state, while fetched {a, c} replaces the whole collection.
            if(OptionalItemViewModels != null && OptionalItemViewModels.Count == fileNames.Count
                && fileNames.All(f => OptionalItemViewModels.Any(o => o.Option == f)))
            {
                // Same data originally retrieved using _loggerFileService.GetLogFileNamesAsync(_connectedCar.VIN)
                // Do not reset OptionalItemViewModels, it would mess with the view
            }
            else
            {
                // Every item gets ShareAll as its share delegate, so sharing from any single item
                // shares whichever items are checked.
                var optionalItemViewModels = fileNames.Select(
                    s => new LoggerFileItemViewModel(s, ShareAll)
                );

                OptionalItemViewModels = new ObservableCollection<OptionalItemViewModel>(optionalItemViewModels);
            }

            await base.OnNavigatedToAsync(previousPage, arg);
        }

        private async Task Rename()
        {
            var checked_ = OptionalItemViewModels.OfType<LoggerFileItemViewModel>().Where(x => x.IsChecked).ToList();

            // Rename needs exactly one checked file; both zero and several checked files show the
            // same alert.
            if (checked_.Count != 1)
            {
                await _userDialogs.AlertAsync(AppResources.LoggerFiles_PleaseSelectSingleFile, null, AppResources.Ok);
                return;
            }

            LoggerFileItemViewModel file = checked_.First();

            PromptResult result = await _userDialogs.PromptAsync(new PromptConfig
            {
                InputType = InputType.Name,
                OkText = AppResources.Map_Rename_Ok,
                Title = AppResources.Map_Rename_Title,
                Text = file.Option
            });

            // Cancelling the prompt or entering empty or whitespace-only text ends without a
            // message.
            if (!result.Ok || string.IsNullOrWhiteSpace(result.Text))
            {
                return;
            }

            // The comparison is exact and includes the file being renamed, so entering its
            // unchanged current name is also rejected as already existing.
            if (OptionalItemViewModels.OfType<LoggerFileItemViewModel>().Any(x => x.Option == result.Text))
            {
                await _userDialogs.AlertAsync(AppResources.LoggerFiles_CannotRenameFileAlreadyExists, null, AppResources.Ok);
                return;
            }

            string renameConfirmation = AppResources.ConfirmFileRename + file.Option + " -> " + result.Text;

            if (!await _userDialogs.ConfirmAsync(renameConfirmation, null, AppResources.Yes, AppResources.No))
            {
                return;
            }

            await file.RenameAsync(_connectedCar.VIN, result.Text, _loggerFileService);
        }

        private async Task Delete()
        {
            var checked_ = OptionalItemViewModels.OfType<LoggerFileItemViewModel>().Where(x => x.IsChecked).ToList();

            if (!checked_.Any())
            {
                await _userDialogs.AlertAsync(AppResources.SelectAtLeastOneFile, null, AppResources.Ok);
                return;
            }

            var content = string.Format(AppResources.ConfirmFileDelete, checked_.Count());

            if (!await _userDialogs.ConfirmAsync(content, null, AppResources.Yes, AppResources.No))
            {
                return;
            }

            // Files are deleted one at a time, and each item leaves the list right after its own
            // delete completes; if one delete throws, earlier items are already removed and later
            // ones stay listed.
            foreach (LoggerFileItemViewModel vm in checked_)
            {
                await vm.DeleteAsync(_connectedCar.VIN, _loggerFileService);
                OptionalItemViewModels.Remove(vm);
            }
        }

        private async Task ShareAll()
        {
            var checked_ = OptionalItemViewModels.OfType<LoggerFileItemViewModel>().Where(vm => vm.IsChecked).ToList();

            if (!checked_.Any())
            {
                await _userDialogs.AlertAsync(AppResources.SelectAtLeastOneFile, null, AppResources.Ok);
                return;
            }

            // Only the names of checked items reach the providers and their validation.
            var providerFactories = await GetShareOptionProviders(checked_.Select(s => s.Option).ToArray());

            string option = await _userDialogs.ActionSheetAsync(AppResources.Log_Share_Title, AppResources.Cancel, null, null, providerFactories.Keys.ToArray());

            if (providerFactories.ContainsKey(option))
            {
                await providerFactories[option]();
            }
        }

        private async Task<Dictionary<string, Func<Task>>> GetShareOptionProviders(string[] selectedItems)
        {
            // Each label is the translated resource named Log_Share_ followed by the provider's
            // Type, so a provider whose Type is X shows the text of Log_Share_X. Each delegate
            // captures its provider and the selected names, so nothing is exported until that
            // entry is picked. Two providers that translate to the same label make ToDictionary
            // throw.
            var providerFactories = (await _exporterProvidersFactory.Create()).ToDictionary(
                x => TranslateHelper.GetString($"Log_Share_{x.Type}"),
                x => (Func<Task>)(() => ExportFiles(x, selectedItems))
            );

            // The extra entry opens the settings page instead of exporting anything.
            providerFactories.Add(
                AppResources.Log_Share_Configuration,
                async () => await _navigationService.NavigateAsync(PageType.Settings)
            );

            return providerFactories;
        }

        private async Task ExportFiles(IExporterProvider provider, string[] selectedItems)
        {
            // A non-null string from Validate is shown as the error; null means the export may go
            // ahead. This check runs before IsBusy is set.
            string error = provider.Validate(selectedItems);

            if (error != null)
            {
                await _userDialogs.AlertAsync(error, AppResources.Error, AppResources.Ok);
                return;
            }

            try
            {
                IsBusy = true;

                string result;

                // The loading dialog is disposed when the export returns or throws, so it is gone
                // before any confirmation or alert appears.
                using (_userDialogs.Loading(AppResources.Spoolstreet_Sending_Loading, null, null, true))
                {
                    result = await provider.Export(_connectedCar.VIN, selectedItems);
                }

                // A null or empty result ends without touching the clipboard or asking the user
                // anything.
                if (String.IsNullOrEmpty(result))
                {
                    return;
                }

                // The result is handled as a link: it is copied first and opened as a Uri only if
                // the user agrees.
                await Clipboard.SetTextAsync(result);

                bool open = await _userDialogs.ConfirmAsync(AppResources.Log_Share_Success_Link, null, AppResources.Yes, AppResources.No);

                if (open)
                {
                    await Launcher.OpenAsync(new Uri(result));
                }
            }
            catch (DortaVanException ex)
            {
                // Application exceptions show their own message. Any other exception, including a
                // UriFormatException from a result that is not a valid URI, shows the generic
                // error text.
                Logger.Warn(ex, "Error while exporting log to external provider");
                await _userDialogs.AlertAsync(ex.Message, null, AppResources.Ok);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Error while exporting log to external provider");
                await _userDialogs.AlertAsync(AppResources.Error_Occured, null, AppResources.Ok);
            }
            finally
            {
                // IsBusy is cleared on every path through the try block, including the early
                // return for an empty result and both catch blocks.
                IsBusy = false;
            }
        }
    }
}
