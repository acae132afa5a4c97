/*
 * Manages the list of gauge configurations for the logger display, with entries matched to stored
 * configs by ModuleId and DefinitionCode. Arriving from any page other than the single-gauge
 * editor rebuilds the list from storage. Returning from the editor with a config merges it into
 * the matching entry. SubmitAsync checks how many gauges are visible, trims any excess after
 * confirmation, lays out gauges that have no shape and saves every entry. The layout helpers,
 * Defaults and SubmitAsync all work on the current Items, so the list must have been loaded first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.Views.Logger.Services;
using Xamarin.Forms.Internals;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerDisplayGaugesViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IGaugeLogDefinitionConfigurationService _gaugeLogDefinitionConfigurationService;
        private readonly ILoggerService _loggerService;
        private readonly IUserDialogs _userDialogs;
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private readonly GaugeViewLayoutPositioner _positioner;

        private ObservableCollection<GaugeLogDefinitionConfigurationViewModel> _items;

        public ObservableCollection<GaugeLogDefinitionConfigurationViewModel> Items { get => _items; private set => SetProperty(ref _items, value); }

        public LoggerDisplayGaugesViewModel(INavigationService navigationService,
            IGaugeLogDefinitionConfigurationService gaugeLogDefinitionConfigurationService,
            ILoggerService loggerService,
            IUserDialogs userDialogs, ILoggerPreferenceService loggerPreferenceService)
        {
            _navigationService = navigationService;
            _gaugeLogDefinitionConfigurationService = gaugeLogDefinitionConfigurationService;
            _loggerService = loggerService;
            _userDialogs = userDialogs;
            _loggerPreferenceService = loggerPreferenceService;
            _positioner = new GaugeViewLayoutPositioner();

            // Keeps the gauge names in step with the naming preference when the car preferences
            // change.
            _loggerPreferenceService.CarConfigChanged += OnLoggerPrefConfigChanged;
        }

        public async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // Returning from the editor with any other argument matches neither branch, so the
            // list keeps its current state and is not reloaded.
            if (previousPage == PageType.LoggerDisplayGaugeItem && arg is GaugeUserInterfaceConfig c)
            {
                UpdateViewModelItem(c);
            }
            else if (previousPage != PageType.LoggerDisplayGaugeItem)
            {
                await InitializeItemsAsync();
            }
        }

        public void SetAllToType(GaugePresentationType circular)
        {
            foreach (var item in Items)
            {
                item.Update(circular);
            }
        }

        /// <summary>
        /// Only visible items are positioned; hidden items keep the shape they already had.
        /// </summary>
        public void AutoAdjustToGrid()
        {
            _positioner.AutoAdjustByGrid(Items.Where(x => x.Visible).ToList().OfType<IShapeHolderViewModel>());
        }

        public void AutoAdjustToFitItemsInGrid()
        {
            _positioner.AutoAdjustByItems(Items.Where(x => x.Visible).ToList().OfType<IShapeHolderViewModel>());
        }

        public async void Defaults()
        {
            // Each default config is paired with the existing item that has the same ModuleId and
            // DefinitionCode. Defaults with no such item are dropped.
            var modified = (await _gaugeLogDefinitionConfigurationService.GetDefaultsAsync())
                .Select(c => (config: c, item: Items.FirstOrDefault(x => x.ModuleId == c.ModuleId && x.DefinitionCode == c.DefinitionCode)))
                .Where(x => x.item != null)
                .ToList();
            foreach (var tuple in modified)
            {
                tuple.item.Update(tuple.config);
            }

            // The list is rebuilt from the matched items only, in the order of the defaults, so
            // items without a default entry leave Items.
            Items = new ObservableCollection<GaugeLogDefinitionConfigurationViewModel>(modified.Select(x => x.item));

            // If the defaults hide every gauge, the first GaugeCountLimit items are made visible
            // so the grid layout has something to place.
            if (Items.All(x => x.Visible == false))
            {
                Items.Take(GridAutoLayoutPositionerPlatformSettings.GaugeCountLimit).ForEach(x => x.Visible = true);
            }

            AutoAdjustToGrid();
        }

        public async Task<bool> SubmitAsync()
        {
            if (Items.All(o => o.Visible == false))
            {
                await _userDialogs.AlertAsync(AppResources.LoggerDisplayGauges_NoVisibleParameters, null, AppResources.Ok);
                return false;
            }

            int visibleCount = Items.Count(x => x.Visible);
            // The cap is the larger of the grid limit and the fit-to-layout limit. E.g. with
            // limits of 6 and 9 and 12 gauges visible, the dialog offers to keep the first 9 in
            // list order.
            int maxVisibleCount = Math.Max(GridAutoLayoutPositionerPlatformSettings.GaugeCountLimit, GridAutoLayoutPositionerPlatformSettings.FitToLayoutGaugeCountLimit);
            if (visibleCount > maxVisibleCount)
            {
                var result = await _userDialogs.ConfirmAsync(
                    string.Format(AppResources.LoggerDisplayGauges_TooManyParametersSelected, maxVisibleCount), null,
                    AppResources.LoggerDisplayGauges_Confirm_CorrectMe, AppResources.Cancel);
                // Declining returns false and leaves every item unchanged. Confirming hides the
                // visible items beyond the cap.
                if (result == false)
                {
                    return false;
                }

                // Pick first visible N and disable the rest
                Items.Where(x => x.Visible).Skip(maxVisibleCount).ForEach(x => x.Visible = false);
            }

            // Layout runs only when some visible gauge lacks a shape; otherwise the stored
            // positions are kept. visibleCount still holds the count from before trimming, so a
            // list that was over the grid limit gets the fit-to-items layout.
            if (Items.Where(x => x.Visible).Any(x => x.Shape == null))
            {
                if (visibleCount <= GridAutoLayoutPositionerPlatformSettings.GaugeCountLimit)
                {
                    AutoAdjustToGrid();
                }
                else
                {
                    AutoAdjustToFitItemsInGrid();
                }
            }

            // Hidden items are saved as well, so their visibility and other settings persist.
            var newConfig = Items.Select(x => x.GetFinalConfiguration());
            await _gaugeLogDefinitionConfigurationService.SetAsync(newConfig);
            return true;
        }

        public void SetDisplayName(bool presentA2lName)
        {
            foreach (var item in Items)
            {
                item.UpdateGaugeName(presentA2lName);
            }
        }

        private void UpdateViewModelItem(GaugeUserInterfaceConfig config)
        {
            // First throws if no entry has the same ModuleId and DefinitionCode as the edited
            // config.
            var old = Items.First(x => x.ModuleId == config.ModuleId && x.DefinitionCode == config.DefinitionCode);
            old.Update(config);
        }

        private void OnLoggerPrefConfigChanged(object sender, CarLoggerPreferenceConfiguration e)
        {
            // Items is null until the first load, hence the null-conditional call.
            Items?.ForEach(x => x.UpdateGaugeName(e.PresentA2lMeasurementName));
        }

        private async Task InitializeItemsAsync()
        {
            var preferences = await _loggerPreferenceService.GetCarConfiguration();
            // With no active gauge definitions (null or empty), every stored config is shown.
            // Otherwise only configs whose ModuleId and DefinitionCode match a measured definition
            // are kept.
            var currentMeasured = _loggerService.GaugeDefinitions ?? Array.Empty<Flasher.Services.CarLogger.Gauges.GaugeLogDefinition>();
            var ie = (await _gaugeLogDefinitionConfigurationService.GetAllAsync())
                .Where(x => currentMeasured.Any() == false || currentMeasured.Any(gd => gd.ModuleId == x.ModuleId && gd.DefinitionCode == x.DefinitionCode))
                .Select(x => new GaugeLogDefinitionConfigurationViewModel(_navigationService, x, preferences.PresentA2lMeasurementName, preferences.DualEcusAvailable));

            Items = new ObservableCollection<GaugeLogDefinitionConfigurationViewModel>(ie);
        }
    }
}
