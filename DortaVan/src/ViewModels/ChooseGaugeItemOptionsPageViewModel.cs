/*
 * Shows a list of gauge options taken from the navigation arguments and returns the user's choice
 * to the previous page. OnNavigatedToAsync builds one ChooseGaugeItemOptionViewModel per
 * dictionary entry, sorted by title, and selects the one whose display order matches the slot
 * being replaced. OnSelectedChanged keeps each option's IsSelected flag in line with the list's
 * selection. OnSubmit sends back the replaced index together with the chosen display order.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DortaVan.ViewModels
{
    public class ChooseGaugeItemOptionsPageViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;

        private ObservableCollection<ChooseGaugeItemOptionViewModel> _options;
        /// <summary>
        /// Set only when navigation passes ChooseGaugeItemOptionsNavigationArgs; OnSubmit requires
        /// it to have been set by such a navigation.
        /// </summary>
        private ChooseGaugeItemOptionsNavigationArgs _navigationArguments;
        private ChooseGaugeItemOptionViewModel _selectedOption;

        public ICommand SubmitCommand { get; }
        public ICommand SelectedChangedCommand { get; }

        public ObservableCollection<ChooseGaugeItemOptionViewModel> Options
        {
            get => _options;
            private set => SetProperty(ref _options, value);
        }

        public ChooseGaugeItemOptionViewModel SelectedOption
        {
            get => _selectedOption;
            set => SetProperty(ref _selectedOption, value);
        }

        public ChooseGaugeItemOptionsPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            SubmitCommand = new Command(OnSubmit);
            SelectedChangedCommand = new Command(OnSelectedChanged);
        }

        private void OnSelectedChanged(object obj)
        {
            // Expects the event args of a list selection change, and any other argument makes the
            // casts throw InvalidCastException. A null selected item clears every flag.
            var args = (SelectedItemChangedEventArgs)obj;
            var selectedItem = (ChooseGaugeItemOptionViewModel)args.SelectedItem;

            Options.ForEach(s => s.IsSelected = s == selectedItem);
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            if (arg is ChooseGaugeItemOptionsNavigationArgs navigation)
            {
                _navigationArguments = navigation;
                // Each gauge entry's key becomes the display order and its value the title.
                // Options are ordered by title, not by display order.
                var viewModels = _navigationArguments.Gauges.OrderBy(g => g.Value).Select(s => new ChooseGaugeItemOptionViewModel(s.Key, s.Value));
                Options = new ObservableCollection<ChooseGaugeItemOptionViewModel>(viewModels);
                // First throws when no option has the display order being replaced. Setting
                // SelectedOption alone changes no IsSelected flag.
                SelectedOption = Options.First(s => s.DisplayOrder == _navigationArguments.GaugeItemIndexToReplace);
            }

            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private async void OnSubmit(object obj)
        {
            // The result pairs the slot that was being replaced with the display order of the
            // option now chosen.
            var result = new ChooseGaugeItemOptionResult(
                _navigationArguments.GaugeItemIndexToReplace,
                SelectedOption.DisplayOrder
                );
            await _navigationService.NavigateToPreviousAsync(result);
        }
    }

    public class ChooseGaugeItemOptionViewModel : BaseViewModel
    {
        private bool _isSelected;

        public int DisplayOrder { get; }
        public string Title { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public ChooseGaugeItemOptionViewModel(int displayOrder, string title)
        {
            DisplayOrder = displayOrder;
            Title = title;
        }
    }
}
