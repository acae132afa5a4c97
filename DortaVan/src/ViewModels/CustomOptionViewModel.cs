/*
 * Holds one named option that can be switched on and off, with info text and a customize command.
 * Setting IsChecked stores the value, then calls the optional onChanged callback with it, then
 * makes a CustomizeCommand that is a TraceableCommand re-query CanExecute.
 */
using System;
using System.Windows.Input;

namespace DortaVan.ViewModels
{
    public class CustomOptionViewModel : BaseViewModel
    {
        private bool _isChecked;
        private bool _isVisible;
        private readonly Action<bool> onChanged;
        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }

        public string Option { get; }
        public string Info { get; set; }
        /// <summary>Opens the option's own settings; its CanExecute is asked again when IsChecked changes.</summary>
        public ICommand CustomizeCommand { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                SetProperty(ref _isChecked, value);
                // This runs on every assignment, after the field is stored, even when the value
                // repeats the current one.
                onChanged?.Invoke(value);
                (CustomizeCommand as TraceableCommand)?.ChangeCanExecute();
            }   
        }

        public CustomOptionViewModel(string option, string info, Action<bool> onChanged = null)
        {
            Option = option;
            Info = info;
            this.onChanged = onChanged;
        }
    }
}
