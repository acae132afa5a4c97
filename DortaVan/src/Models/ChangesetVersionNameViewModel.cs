/*
 * A group row for one version name that holds its version-number children and shows them only
 * while expanded. The collection itself is the visible child list: Expand fills it from _data or
 * clears it, while _data keeps every child at all times. Checking works like a radio group. Each
 * IsChecked change that really flips the value raises PropertyChanged and calls the checked
 * callback. PropagateChecked unchecks this group and every child except the object passed in, and
 * callers then read AnyChecked and GetCheckedChangesetId to find the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Models;
using NLog;
using StageType = DortaVan.Flasher.Services.Models.StageType;

namespace DortaVan.Models
{
    public class ChangesetVersionNameViewModel : ObservableCollection<ChangesetVersionNumberViewModel>, IRadioButtonViewModel
    {
        /// <summary>
        /// Every child, whether or not it is shown; the base collection holds only the children
        /// currently displayed.
        /// </summary>
        private List<ChangesetVersionNumberViewModel> _data;
        private bool _isChecked;
        private readonly Action<IRadioButtonViewModel> _checkedChanged;

        public StageType StageType { get; }
        public string VersionName { get; }
        public bool IsNewVersion { get; }
        public DateTime NewestVersionNumberReleasedAt { get; }
        public int ChangesetId { get; }
        public string NewestVersionNumber { get; }
        public System.Windows.Input.ICommand ExpandCommand { get; }

        private bool _isExpanded;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsExpanded)));
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Setting the same value again raises nothing and skips the callback, so repeated
                // sets do not re-run the radio-group logic.
                var shouldNotify = _isChecked != value;
                _isChecked = value;
                if (shouldNotify)
                {
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsChecked)));
                    // The callback receives this group and fires on unchecking as well as on
                    // checking.
                    _checkedChanged?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// This also looks at every child in _data, whether or not the group is expanded.
        /// </summary>
        public bool AnyChecked
        {
            get
            {
                if (IsChecked)
                {
                    return true;
                }
                return _data.Any(x => x.IsChecked);
            }
        }

        public ChangesetVersionNameViewModel(StageType stageType, string versionName, bool isNewVersion, DateTime newestVersionNumberReleasedAt, int changesetId, string newestVersionNumber, IEnumerable<ChangesetVersionNumberViewModel> versionNumberViewModels, Action<IRadioButtonViewModel> checkedAction)
        {
            StageType = stageType;
            VersionName = versionName;
            IsNewVersion = isNewVersion;
            NewestVersionNumberReleasedAt = newestVersionNumberReleasedAt;
            ChangesetId = changesetId;
            NewestVersionNumber = newestVersionNumber;
            ExpandCommand = new TraceableCommand(Expand, nameof(Expand));

            // ToList snapshots the sequence once, so later Expand calls re-add the same child
            // instances and their checked state survives a collapse.
            _data = versionNumberViewModels.ToList();
            _checkedChanged = checkedAction;
        }

        /// <summary>
        /// This assumes this item or a child in _data is checked. Otherwise FirstOrDefault returns
        /// null and reading ChangesetId throws.
        /// </summary>
        public int GetCheckedChangesetId()
        {
            if (IsChecked)
            {
                return ChangesetId;
            }

            return _data
                .FirstOrDefault(x => x.IsChecked)
                .ChangesetId;
        }

        /// <summary>
        /// Toggles the group. A non-empty collection counts as expanded, so it is collapsed by
        /// clearing it; otherwise every child in _data is added in order. IsExpanded is updated
        /// before the items change.
        /// </summary>
        private void Expand()
        {
            if (Count > 0)
            {
                IsExpanded = false;
                this.Clear();
                return;
            }

            IsExpanded = true;
            foreach (var item in _data)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Unchecks everything except vm, compared by reference. When vm is this group, the group
        /// keeps its state and all checked children are unchecked. When vm is one child, that child
        /// is left alone and the group and its other children are unchecked. Each uncheck fires
        /// that item's own callback.
        /// </summary>
        internal void PropagateChecked(object vm)
        {
            if (vm != this && IsChecked)
            {
                IsChecked = false;
            }

            foreach (var item in _data)
            {
                item.PropagateChecked(vm);
            }
        }
    }
}
