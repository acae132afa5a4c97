/*
 * Adapts one flash history record for list display and filtering, and rebuilds its title on every
 * read of Name or DisplayName. The title starts with the localized stage name and then appends, in
 * order, version name and number for versioned stages, patch ids, details for successful custom
 * flashes, and the custom code version. The two commands navigate to the record's detail page or
 * to the sync page.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using DortaVan.Converters;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.Helpers;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    public class FlashHistoryItemViewModel: IFilterableViewModel
    {
        private readonly FlashHistoryItem _model;

        public string Name => GetTitle();
        public bool Success => _model.Success;
        public bool Synced => _model.Synced;
        /// <summary>
        /// Shown in the device's local time zone with a year-month-day, 24-hour pattern.
        /// </summary>
        public string CreatedAt => _model.StartedAtUtc.ToLocalTime().ToString("yyyy-MM-dd HH:mm");

        public ICommand GoToDetailsCommand { get; }
        public ICommand GoToSyncCommand { get; }

        public string DisplayName => Name;

        public FlashHistoryItemViewModel(
            FlashHistoryItem model, 
            INavigationService navigationService)
        {
            _model = model;

            GoToDetailsCommand = new TraceableCommand(
                async () => await navigationService.NavigateAsync(PageType.FlashHistoryDetail, _model),
                "GoToDetails");

            GoToSyncCommand = new TraceableCommand(
                async () => await navigationService.NavigateAsync(PageType.SyncPage, null),
                "GoToSync");
        }

        private string GetTitle()
        {
            var stageTypeToTextConverter = new StageTypeToTextConverter();

            var sb = new StringBuilder();
            sb.Append(stageTypeToTextConverter.Convert(_model.StageType, null, null, null));

            // Only these stage types get the version name and number; other types still receive
            // the patch, details and custom code parts below.
            if (_model.StageType.In(StageType.Stage1, StageType.Stage2, StageType.Stage2_5, StageType.Stage3, StageType.Custom))
            {
                if (!string.IsNullOrEmpty(_model.VersionName))
                {
                    sb.Append(" " + _model.VersionName);
                }

                if (!string.IsNullOrEmpty(_model.VersionNumber))
                {
                    sb.Append(" v" + _model.VersionNumber);
                }
            }

            if (_model.ChangesetPatchIds?.Any() == true)
            {
                // For example, patch ids 3 and 7 append " P3|7".
                sb.Append(" P" + string.Join("|", _model.ChangesetPatchIds));
            }

            // Details are trimmed and added only for successful custom flashes.
            if (_model.StageType == StageType.Custom && _model.Success && !string.IsNullOrEmpty(_model.Details))
            {
                sb.Append(" " + _model.Details.Trim());
            }

            if (!string.IsNullOrEmpty(_model.CustomCodeVersion))
            {
                sb.Append(" CC" + _model.CustomCodeVersion);
            }

            // For example, a Stage1 record with version name "Sport", version number "2" and
            // nothing else gives the stage text followed by " Sport v2".
            return sb.ToString();
        }
    }
}
