/*
 * One selectable version number of a changeset, shown as a child row under a version-name group.
 * Its IsChecked raises PropertyChanged and calls the checked callback only when the value flips.
 * PropagateChecked unchecks it unless it is the exact instance passed in.
 */
using System;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Localization.Resources;
using DortaVan.Services;
using DortaVan.ViewModels;

namespace DortaVan.Models
{
    public class ChangesetVersionNumberViewModel : BaseViewModel, IRadioButtonViewModel
    {
        public int ChangesetId { get; }
        public string VersionNumber { get; }
        public bool IsNewestVersion { get; }
        public string ReleaseNotes { get; }
        public string CompatableCustomCodeVersionName { get; }

        private bool _isChecked;
        private readonly Action<IRadioButtonViewModel> _checkedChanged;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                var shouldNotify = _isChecked != value;
                _isChecked = value;
                if (shouldNotify)
                {
                    OnPropertyChanged(nameof(IsChecked));
                    _checkedChanged?.Invoke(this);
                }
            }
        }

        public ChangesetVersionNumberViewModel(string versionNumber, bool isNewestVersion, string releaseNotes, int changesetId, string compatableCustomCodeVersionName, Action<IRadioButtonViewModel> checkedChanged)
        {
            _checkedChanged = checkedChanged;
            VersionNumber = versionNumber;
            IsNewestVersion = isNewestVersion;
            // Null or empty release notes are replaced with a localized placeholder text for
            // display.
            ReleaseNotes = string.IsNullOrEmpty(releaseNotes) ? AppResources.AvailableStageVersion_EmptyReleaseNotes : releaseNotes;
            ChangesetId = changesetId;
            CompatableCustomCodeVersionName = compatableCustomCodeVersionName;
        }

        /// <summary>
        /// Setting false on a checked item also fires the callback with this item.
        /// </summary>
        public void PropagateChecked(object vm)
        {
            if (vm == this)
            {
                return;
            }

            if (IsChecked)
            {
                IsChecked = false;
            }
        }
    }
}
