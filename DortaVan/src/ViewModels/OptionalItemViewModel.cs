/*
 * A checkable option row whose checked state can be toggled by CheckCommand. Setting it to true
 * reports the item to an optional callback supplied by its owner, and Option doubles as the name
 * used for filtering.
 */
using DortaVan.Models;
using System;
using System.Windows.Input;

namespace DortaVan.ViewModels
{
    public class OptionalItemViewModel : BaseViewModel, IFilterableViewModel
    {
        bool _isChecked;
        string _option;
        readonly Action<OptionalItemViewModel> _selected;

        public string Option { get { return _option; } set { SetProperty(ref _option, value); } }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                SetProperty(ref _isChecked, value);
                // The callback runs after the change notification, and on any assignment of true,
                // even if it was already true.
                if (value) _selected?.Invoke(this);
            }
        }

        public ICommand CheckCommand { get; }

        string IFilterableViewModel.DisplayName => Option;

        public OptionalItemViewModel(string option, Action<OptionalItemViewModel> selected = null)
        {
            _selected = selected;
            Option = option;
            // Initialising to false never invokes the callback.
            IsChecked = false;

            CheckCommand = new TraceableCommand(() =>
            {
                IsChecked = !IsChecked;
            });
        }
    }
}
