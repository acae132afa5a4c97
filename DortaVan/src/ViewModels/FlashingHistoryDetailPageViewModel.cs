/*
 * Presents a single flash history entry as display strings. The entry arrives as the navigation
 * argument and replaces _model. Every property is computed from _model each time it is read, so a
 * change notification is raised for each one to make bound views refresh.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Converters;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.Models;

namespace DortaVan.ViewModels
{
    public class FlashingHistoryDetailPageViewModel : PageViewModel
    {
        private readonly StageTypeToTextConverter _stageTypeToTextConverter = new();
        /// <summary>
        /// Placeholder entry so that bindings can read the properties before the first navigation.
        /// </summary>
        private FlashHistoryItem _model = new() { StageType = default(StageType) };

        public string Stage => (string)_stageTypeToTextConverter.Convert(_model.StageType, null, null, null);
        public string VersionName => _model.VersionName;
        public string VersionNumber => _model.VersionNumber;
        public string CustomCodeVersion => _model.CustomCodeVersion;
        public string StartedAt => _model.StartedAtUtc.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
        /// <summary>
        /// A finish time still at default(DateTime) yields null rather than a formatted minimum
        /// date.
        /// </summary>
        public string FinishedAt => _model.FinishedAtUtc > default(DateTime) ? _model.FinishedAtUtc.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") : null;
        public string Id => _model.Id;
        public bool Synced => _model.Synced;
        /// <summary>
        /// Truncated to at most 150 characters: a 400-character text shows its first 150, a
        /// 20-character text shows in full, and null stays null.
        /// </summary>
        public string? Details => _model.Details?[..Math.Min(150, _model.Details.Length)];

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            _model = (FlashHistoryItem) arg;

            OnPropertyChanged(nameof(Stage));
            OnPropertyChanged(nameof(VersionName));
            OnPropertyChanged(nameof(VersionNumber));
            OnPropertyChanged(nameof(CustomCodeVersion));
            OnPropertyChanged(nameof(StartedAt));
            OnPropertyChanged(nameof(FinishedAt));
            OnPropertyChanged(nameof(Id));
            OnPropertyChanged(nameof(Synced));
            OnPropertyChanged(nameof(Details));

            return base.OnNavigatedToAsync(previousPage, arg);
        }
    }
}
