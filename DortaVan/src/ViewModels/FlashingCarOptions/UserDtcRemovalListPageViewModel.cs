/*
 * Lets the user choose which DTC codes go on a removal list for the connected car. On navigation
 * it loads the car, gets the user DTC codes for its EcuMaster.A2Lstring and builds one checkbox
 * item per code, checking those already in the passed list. Submit collects the checked codes,
 * asks for confirmation when there is at least one, and returns them to the previous page as a
 * DtcRemovalListPageResult. Default unchecks everything without leaving the page.
 */
using Acr.UserDialogs;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Localization.Resources;
using DortaVan.Services;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using System;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Models;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace DortaVan.ViewModels.FlashingCarOptions
{
    public class UserDtcRemovalListPageViewModel : PageViewModel
    {
        private readonly IDCANService _dCANService;
        private readonly IDtcCodesResolver _dtcCodesResolver;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;
        private readonly IAppContext _appContext;

        private Car _car;

        private ObservableCollection<DtcItemViewModel> _dtcItems = new ObservableCollection<DtcItemViewModel>();
        public ObservableCollection<DtcItemViewModel> DtcItems
        {
            get { return _dtcItems; }
            private set { SetProperty(ref _dtcItems, value); }
        }

        public System.Windows.Input.ICommand SubmitCommand { get; }
        public System.Windows.Input.ICommand DefaultCommand { get; }

        public UserDtcRemovalListPageViewModel(
            IDCANService dCANService,
            IDtcCodesResolver dtcCodesResolver,
            INavigationService navigationService,
            IUserDialogs userDialogs,
            IAppContext appContext)
        {
            _dCANService = dCANService;
            _dtcCodesResolver = dtcCodesResolver;
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _appContext = appContext;

            SubmitCommand = new TraceableCommand(OnSubmit, nameof(SubmitCommand));
            DefaultCommand = new TraceableCommand(OnDefault, nameof(DefaultCommand));
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // Direct cast: any other argument type throws InvalidCastException, and a null arg
            // throws later at args.RemovalList.
            var args = (DtcRemovalListPageNavigationArgs)arg;
            // The car must be loaded before the codes, because the resolver takes its
            // EcuMaster.A2Lstring.
            _car = await _dCANService.GetConnectedCar();

            var userDtcCodes = await _dtcCodesResolver.GetUserDtcCodesAsync(_car.EcuMaster.A2Lstring);
            // A null removal list means that nothing is preselected.
            var list = args.RemovalList ?? new List<string>();
            
            // Replacing the whole collection through the setter raises a property change, so the
            // view rebinds. Matching ignores case: a passed "abc" checks the item whose code is
            // "ABC".
            DtcItems = new ObservableCollection<DtcItemViewModel>(userDtcCodes.Select(x => new DtcItemViewModel(x, _appContext)
            {
                IsChecked = list.Contains(x.Code, StringComparer.InvariantCultureIgnoreCase)
            }));
        }

        private async void OnSubmit(object obj)
        {
            var list = DtcItems
                .Where(x => x.IsChecked)
                .Select(x => x.Code)
                .ToList();
            var navArgs = new DtcRemovalListPageResult(list);

            // The text is built even for an empty list but is only shown when at least one code is
            // checked.
            var text = string.Format(AppResources.DtcRemovalListPage_Submit_Confirmation, string.Join(", ", list));

            // With no codes checked, the dialog is skipped and the page still navigates back with
            // an empty result.
            if (list.Count > 0)
            {
                var confirmed = await _userDialogs.ConfirmAsync(text, null,
                    AppResources.DtcRemovalListPage_Submit_Confirmation_Confirmed, AppResources.Cancel);
                if (!confirmed)
                {
                    return;
                }
            }

            // Reached only after confirmation or an empty selection. Cancelling the dialog keeps
            // the page open with its selections intact.
            await _navigationService.NavigateToPreviousAsync(navArgs);
        }

        /// <summary>
        /// Only clears the checkboxes locally; nothing is returned until Submit.
        /// </summary>
        private void OnDefault(object obj)
        {
            foreach (var item in DtcItems)
            {
                item.IsChecked = false;
            }
        }
    }
}
