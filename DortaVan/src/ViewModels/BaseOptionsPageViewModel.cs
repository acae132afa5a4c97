/*
 * Backs a page that shows a list of checkable options. Subclasses fill the list through
 * SetOptions, MarkAll checks every item, and SubmitCommand passes the checked items and the
 * navigation service to the subclass's Submit. SetOptions must run first, since both commands read
 * OptionalItemViewModels.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    public abstract class BaseOptionsPageViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;
        private ObservableCollection<OptionalItemViewModel> _optionalItemViewModels;
        
        /// <summary>
        /// Receives a deferred query, so each enumeration re-reads the items' current IsChecked
        /// values.
        /// </summary>
        protected abstract void Submit(IEnumerable<OptionalItemViewModel> selectedOptions, INavigationService navigationService);

        public ObservableCollection<OptionalItemViewModel> OptionalItemViewModels
        {
            get => _optionalItemViewModels;
            protected set => SetProperty(ref _optionalItemViewModels, value);
        }

        public ICommand SubmitCommand { get; }
        public ICommand MarkAllCommand { get; }



        public BaseOptionsPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            SubmitCommand = new TraceableCommand(Submit, nameof(Submit));
            MarkAllCommand = new TraceableCommand(MarkAll, nameof(MarkAll));
        }
        
        protected virtual void SetOptions(IEnumerable<string> customOptions)
        {
            // Each string becomes one item, with null as its second argument.
            var viewModels = customOptions.Select(s => new OptionalItemViewModel(s, null));
            OptionalItemViewModels = new ObservableCollection<OptionalItemViewModel>(viewModels);
        }


        private void Submit()
        {
            try
            {
                // The finally block clears IsBusy even when the subclass Submit throws.
                IsBusy = true;
                var selectedOptions = OptionalItemViewModels.Where(s => s.IsChecked);
                Submit(selectedOptions, _navigationService);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void MarkAll()
        {
            // Only sets items to checked and never clears any.
            foreach (var viewModel in OptionalItemViewModels)
                viewModel.IsChecked = true;
        }
    }
}
