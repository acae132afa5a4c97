using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.CarLogger.Gauges;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.Views.Logger.Services;

namespace DortaVan.ViewModels.Logger
{
    /// <summary>
    /// One gauge on the logger dashboard: the live value of its measurement, where and how it is
    /// drawn; a tap (GaugeChangePromptCommand) offers edit, replace, shrink and hide.
    /// </summary>
    public class GaugeItemViewModel : BaseViewModel, IShapeHolderViewModel
    {
        private const int ShortTitleLength = 12;

        private readonly GaugeLogDefinition _definition;
        private readonly IGaugeLogDefinitionConfigurationService _configurationService;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;
        private readonly Action<GaugeItemViewModel> _removed;
        private readonly bool _dualEcusAvailable;
        private bool _presentA2lName;
        private GaugeLogMeasurement _measurement;
        private bool _visible;
        private GaugePresentationType _presentationType;
        private GaugeLogShape _shape;

        public GaugeItemViewModel(GaugeLogDefinition definition, GaugeUserInterfaceConfig config, bool presentA2lName, bool dualEcusAvailable,
            IGaugeLogDefinitionConfigurationService configurationService, INavigationService navigationService, IUserDialogs userDialogs,
            Action<GaugeItemViewModel> removed)
        {
            _definition = definition;
            _presentA2lName = presentA2lName;
            _dualEcusAvailable = dualEcusAvailable;
            _configurationService = configurationService;
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _removed = removed;
            _measurement = definition.GetDefaultMeasurement();
            _visible = config.Visible;
            _presentationType = config.PresentationType;
            _shape = config.Shape;
            GaugeChangePromptCommand = new TraceableCommand(GaugeChangePrompt, nameof(GaugeChangePrompt));
            SaveModifiedShapeCommand = new TraceableCommand(SaveModifiedShape, nameof(SaveModifiedShape));
        }

        public ModuleId ModuleId => _definition.ModuleId;
        public string DefinitionCode => _definition.DefinitionCode;
        public string Title => _definition.ToDisplayName(_presentA2lName, _dualEcusAvailable);
        public string TitleShortened => Title?.Length > ShortTitleLength ? Title.Substring(0, ShortTitleLength) + "…" : Title;
        public string Unit => _measurement.Unit;
        public string ValueString => _measurement.Value.ToString("F" + _measurement.DisplayPrecision);
        public string SessionMin => _measurement.SessionMin?.ToString("F" + _measurement.DisplayPrecision);
        public string SessionMax => _measurement.SessionMax?.ToString("F" + _measurement.DisplayPrecision);

        /// <summary>The value's place between the measurement's minimum and maximum, 0 to 1.</summary>
        public double ProgressValue => _measurement.Max > _measurement.Min
            ? Math.Clamp((_measurement.Value - _measurement.Min) / (_measurement.Max - _measurement.Min), 0, 1)
            : 0;

        public ICommand GaugeChangePromptCommand { get; }

        /// <summary>Saves this gauge's moved shape and the shapes of the gauges it pushed aside (the CollisionConfigurationArgs).</summary>
        public ICommand SaveModifiedShapeCommand { get; }

        public bool Visible
        {
            get => _visible;
            set => SetProperty(ref _visible, value);
        }

        public GaugePresentationType PresentationType
        {
            get => _presentationType;
            set => SetProperty(ref _presentationType, value);
        }

        public GaugeLogShape Shape
        {
            get => _shape;
            set => SetProperty(ref _shape, value);
        }

        public GaugeUserInterfaceConfig GetConfig() => new GaugeUserInterfaceConfig
        {
            ModuleId = ModuleId,
            DefinitionCode = DefinitionCode,
            Name = _definition.Name,
            A2lMeasurementName = _definition.A2lMeasurementName,
            PresentationType = PresentationType,
            Shape = Shape,
            Visible = Visible,
        };

        /// <summary>Takes a new measured value (a copy, so later updates of the logger do not leak in).</summary>
        public void Update(GaugeLogMeasurement measurement)
        {
            _measurement = measurement.Clone();
            OnPropertyChanged(nameof(Unit));
            OnPropertyChanged(nameof(ValueString));
            OnPropertyChanged(nameof(SessionMin));
            OnPropertyChanged(nameof(SessionMax));
            OnPropertyChanged(nameof(ProgressValue));
        }

        public void UpdateGaugeName(bool presentA2lName)
        {
            _presentA2lName = presentA2lName;
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(TitleShortened));
        }

        /// <summary>Takes what the gauge settings page returned; a gauge now hidden leaves the dashboard.</summary>
        public async Task GaugeChangePromptSubmittedAsync(GaugeUserInterfaceConfig config)
        {
            PresentationType = config.PresentationType;
            Shape = config.Shape;
            Visible = config.Visible;
            await _configurationService.SetAsync(ModuleId, DefinitionCode, Shape?.Clone(), PresentationType, Visible);
            if (!Visible)
                _removed?.Invoke(this);
        }

        private async void SaveModifiedShape(object collision)
        {
            await _configurationService.SetAsync(GetConfig(), ((CollisionConfigurationArgs)collision).Brothers);
        }

        private async void GaugeChangePrompt()
        {
            var edit = AppResources.GaugeItem_Misc_Edit;
            var change = AppResources.ChooseGaugeItemOptionsPage_ChangeGauge;
            var decrease = AppResources.GaugeItem_Misc_DecreaseSizeBy50Percent;
            var hide = TranslateHelper.TryGetString("LoggerDisplayGaugesView_Hidden");
            var chosen = await _userDialogs.ActionSheetAsync(Title, AppResources.Cancel, null, null, edit, change, decrease, hide);
            try
            {
                if (chosen == edit)
                    await _navigationService.NavigateAsync(PageType.LoggerDisplayGaugeItem, GetConfig());
                else if (chosen == change)
                    await _navigationService.NavigateAsync(PageType.LoggerReplaceGaugeItem, GetConfig());
                else if (chosen == decrease && Shape != null)
                {
                    var shape = Shape.Clone();
                    shape.ScaleW /= 2;
                    shape.ScaleH /= 2;
                    await GaugeChangePromptSubmittedAsync(new GaugeUserInterfaceConfig { PresentationType = PresentationType, Shape = shape, Visible = Visible });
                }
                else if (chosen == hide)
                    await GaugeChangePromptSubmittedAsync(new GaugeUserInterfaceConfig { PresentationType = PresentationType, Shape = Shape, Visible = false });
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Gauge change failed");
            }
        }
    }
}
