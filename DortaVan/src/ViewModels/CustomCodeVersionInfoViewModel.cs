using System;
using System.Windows.Input;
using DortaVan.CustomCode.Storage.Changesets;
using DortaVan.Models;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// One custom-code version to choose (a radio button): version, availability level, release
    /// date, and release notes shown when expanded.
    /// </summary>
    public class CustomCodeVersionInfoViewModel : BaseViewModel, IRadioButtonViewModel
    {
        private readonly CustomCodeId _version;
        private readonly Action<IRadioButtonViewModel> _checkedChanged;
        private bool _isChecked;
        private bool _isExpanded;

        public CustomCodeVersionInfoViewModel(CustomCodeId version, bool isNewVersion, string releaseNotes, DateTime? releasedAt,
            Action<IRadioButtonViewModel> checkedChanged)
        {
            _version = version;
            IsNewVersion = isNewVersion;
            ReleaseNotes = releaseNotes;
            ReleasedAt = releasedAt?.ToLocalTime().ToString("d");
            _checkedChanged = checkedChanged;
            ExpandCommand = new TraceableCommand(() => IsExpanded = !IsExpanded, "Expand");
        }

        public string CustomCodeVersionName => _version.Version;
        public string CustomCodeVersion => _version.Version;
        public string CustomCodeAccessibility => _version.UserAvailabilityLevel;
        public bool IsNewVersion { get; }
        public string ReleaseNotes { get; }
        public string ReleasedAt { get; }
        public ICommand ExpandCommand { get; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value)
                    return;
                SetProperty(ref _isChecked, value);
                _checkedChanged?.Invoke(this);
            }
        }

        /// <summary>Unchecks this item when another one was checked.</summary>
        public void PropagateChecked(IRadioButtonViewModel checkedViewModel)
        {
            if (checkedViewModel != this && IsChecked)
                IsChecked = false;
        }
    }
}
