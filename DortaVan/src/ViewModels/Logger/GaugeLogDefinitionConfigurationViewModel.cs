using System.Windows.Input;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels.Logger
{
    /// <summary>
    /// Row view model for one gauge in the display settings: visible or not, how it is drawn, where
    /// it sits; the edits stay here until GetFinalConfiguration is saved.
    /// </summary>
    public class GaugeLogDefinitionConfigurationViewModel : BaseViewModel, IFilterableViewModel, IShapeHolderViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly bool _dualEcusAvailable;
        private bool _presentA2lName;
        private GaugeUserInterfaceConfig _config;
        private bool _visible;
        private GaugeLogShape _shape;
        private PreferenceTypeViewModel _presentationType;

        public GaugeLogDefinitionConfigurationViewModel(INavigationService navigationService, GaugeUserInterfaceConfig config, bool presentA2lName, bool dualEcusAvailable)
        {
            _navigationService = navigationService;
            _presentA2lName = presentA2lName;
            _dualEcusAvailable = dualEcusAvailable;
            ChangeVisibleStateCommand = new TraceableCommand(() => Visible = !Visible, "ChangeVisibleState");
            ChangePresentationTypeStateCommand = new TraceableCommand(ChangePresentationType, "ChangePresentationTypeState");
            GoToGaugeSettingsCommand = new TraceableCommand(GoToGaugeSettings, "GoToGaugeSettings");
            Update(config);
        }

        public ModuleId ModuleId => _config.ModuleId;
        public string ModuleName => _config.ModuleId.ToModuleName();
        public string DefinitionCode => _config.DefinitionCode;
        public string Name => _config.ToDisplayName(_presentA2lName, _dualEcusAvailable);
        public string DisplayName => Name;

        public bool Visible
        {
            get => _visible;
            set => SetProperty(ref _visible, value);
        }

        public GaugeLogShape Shape
        {
            get => _shape;
            set => SetProperty(ref _shape, value);
        }

        public PreferenceTypeViewModel PresentationType
        {
            get => _presentationType;
            private set => SetProperty(ref _presentationType, value);
        }

        public ICommand ChangeVisibleStateCommand { get; }
        public ICommand ChangePresentationTypeStateCommand { get; }
        public ICommand GoToGaugeSettingsCommand { get; }

        /// <summary>Takes the whole configuration, e.g. the defaults or what the gauge page returned.</summary>
        public void Update(GaugeUserInterfaceConfig config)
        {
            _config = config;
            Visible = config.Visible;
            Shape = config.Shape;
            PresentationType = new PreferenceTypeViewModel(config.PresentationType);
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(DisplayName));
        }

        public void Update(GaugePresentationType presentationType)
        {
            PresentationType = new PreferenceTypeViewModel(presentationType);
        }

        public void UpdateGaugeName(bool presentA2lName)
        {
            _presentA2lName = presentA2lName;
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(DisplayName));
        }

        /// <summary>A new configuration with this row's edits; the one it came from stays as it was.</summary>
        public GaugeUserInterfaceConfig GetFinalConfiguration() => new GaugeUserInterfaceConfig
        {
            ModuleId = _config.ModuleId,
            DefinitionCode = _config.DefinitionCode,
            Name = _config.Name,
            A2lMeasurementName = _config.A2lMeasurementName,
            PresentationType = (GaugePresentationType)PresentationType.PreferenceType,
            Shape = Shape,
            Visible = Visible,
        };

        private void ChangePresentationType()
        {
            Update((GaugePresentationType)PresentationType.PreferenceType == GaugePresentationType.Circular
                ? GaugePresentationType.Rectangle
                : GaugePresentationType.Circular);
        }

        private async void GoToGaugeSettings()
        {
            await _navigationService.NavigateAsync(PageType.LoggerDisplayGaugeItem, GetFinalConfiguration());
        }
    }
}
