/*
 * Drives the page that creates or edits a single logger alert. On navigation it stores the
 * incoming arguments and builds the list of loggable definitions for the connected car and the
 * alert's module. Only after that does it copy the alert's stored state into the editable
 * properties, because that step picks from the built list. Choosing a definition resets the
 * allowed argument range, unit and precision, and clamps both thresholds into that range. Submit
 * assembles a new configuration from the edited fields and returns it to the previous page
 * together with the add-mode flag and correlation id it arrived with.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.Configuration.User;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.CarLogger.Gauges;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.Models;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels.Logger.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerAlertItemPageViewModel : PageViewModel
    {
        private readonly IDCANService _dCANService;
        private readonly IGaugeLogDefinitionConfigurationService _definitionConfigurationService;
        private readonly ILoggerUnitsUserConfigurationService _unitsConfigurationService;
        private readonly ILoggerDefinitionsUserConfigurationService _definitionService;
        private readonly IGaugeLogMeasurementTransformer _measurementTransformer;
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private readonly INavigationService _navigationService;
        private ObservableCollection<PreferenceTypeViewModel> _availableAlertTypes;
        private PreferenceTypeViewModel _selectedAlertType;
        private ObservableCollection<LoggerDefinitionViewModel> _availableLoggerDefinitions;
        private LoggerDefinitionViewModel _selectedLoggerDefinition;
        private LoggerAlertItemPageNavigationArgs _config;
        private double _alertArgument0;
        private double _alertArgument1;
        private bool _enabled;
        private string _alertName;
        /// <summary>
        /// Fallback bounds that apply until a definition is selected.
        /// </summary>
        private double _argumentMin = -3000;
        private double _argumentMax = 3000;
        private string _unit;
        private int _displayPrecision;

        public string ModuleName => _config?.Item?.ModuleId.ToModuleName();

        public ObservableCollection<PreferenceTypeViewModel> AvailableAlertTypes
        {
            get => _availableAlertTypes;
            private set => SetProperty(ref _availableAlertTypes, value);
        }

        public PreferenceTypeViewModel SelectedAlertType
        {
            get => _selectedAlertType;
            set => SetProperty(ref _selectedAlertType, value);
        }

        public double AlertArgument0
        {
            get => _alertArgument0;
            set => SetProperty(ref _alertArgument0, value);
        }

        public double AlertArgument1
        {
            get => _alertArgument1;
            set => SetProperty(ref _alertArgument1, value);
        }

        public double ArgumentMin
        {
            get => _argumentMin;
            private set => SetProperty(ref _argumentMin, value);
        }

        public double ArgumentMax
        {
            get => _argumentMax;
            private set => SetProperty(ref _argumentMax, value);
        }

        public string Unit
        {
            get => _unit;
            private set => SetProperty(ref _unit, value);
        }

        public int DisplayPrecision
        {
            get => _displayPrecision;
            private set => SetProperty(ref _displayPrecision, value);
        }

        public bool Enabled
        {
            get => _enabled;
            set => SetProperty(ref _enabled, value);
        }

        public ObservableCollection<LoggerDefinitionViewModel> AvailableLoggerDefinitions
        {
            get => _availableLoggerDefinitions;
            private set => SetProperty(ref _availableLoggerDefinitions, value);
        }

        public LoggerDefinitionViewModel SelectedLoggerDefinition
        {
            get => _selectedLoggerDefinition;
            set
            {
                SetProperty(ref _selectedLoggerDefinition, value);
                // With no selection, the bounds fall back to fixed defaults, the unit becomes null
                // and the precision becomes 2.
                ArgumentMin = SelectedLoggerDefinition?.Min ?? -3000;
                ArgumentMax = SelectedLoggerDefinition?.Max ?? 30000;
                // Clamps each threshold into the new range: with Min -40 and Max 150, a value of
                // 200 becomes Math.Min(150, Math.Max(-40, 200)) = 150, and -60 becomes -40.
                AlertArgument0 = Math.Min(ArgumentMax, Math.Max(ArgumentMin, AlertArgument0));
                AlertArgument1 = Math.Min(ArgumentMax, Math.Max(ArgumentMin, AlertArgument1));
                Unit = SelectedLoggerDefinition?.Unit;
                DisplayPrecision = SelectedLoggerDefinition?.DisplayPrecision ?? 2;
            }
        }

        public string AlertName
        {
            get => _alertName;
            set => SetProperty(ref _alertName, value);
        }

        public ICommand SubmitCommand { get; }

        public LoggerAlertItemPageViewModel(
            IDCANService dCANService,
            IGaugeLogDefinitionConfigurationService gaugeDefinitionService,
            ILoggerUnitsUserConfigurationService unitsConfigurationService,
            ILoggerDefinitionsUserConfigurationService definitionService,
            IGaugeLogMeasurementTransformer measurementTransformer,
            ILoggerPreferenceService loggerPreferenceService,
            INavigationService navigationService)
        {
            _dCANService = dCANService;
            _definitionConfigurationService = gaugeDefinitionService;
            _unitsConfigurationService = unitsConfigurationService;
            _definitionService = definitionService;
            _measurementTransformer = measurementTransformer;
            _loggerPreferenceService = loggerPreferenceService;
            _navigationService = navigationService;

            SubmitCommand = new TraceableCommand(Submit, "Submit");
            // Holds one entry per LoggerAlertType value; UpdateState matches the stored type
            // against this list with First.
            AvailableAlertTypes = new ObservableCollection<PreferenceTypeViewModel>(Enum.GetValues(typeof(LoggerAlertType)).Cast<LoggerAlertType>().Select(x => new PreferenceTypeViewModel(x)));
            AvailableLoggerDefinitions = new ObservableCollection<LoggerDefinitionViewModel>();
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            _config = (LoggerAlertItemPageNavigationArgs)arg;

            // Must finish before UpdateState, which selects from AvailableLoggerDefinitions and
            // throws if that list is still empty.
            await InitializeAvailableLoggerDefinitions();
            UpdateState(_config.Item);
        }

        private async Task InitializeAvailableLoggerDefinitions()
        {
            var car = await _dCANService.GetConnectedCar();
            var carConfig = await _loggerPreferenceService.GetCarConfiguration();
            // User definitions are loaded for the alert's module and the car identity (VIN, engine
            // code, ECU architecture); units use the same car identity.
            var userDefinitions = await _definitionService.GetAsync(_config.Item.ModuleId, car.VIN, car.EngineCode, car.EcuArchitecture);
            var locators = await _definitionConfigurationService.GetCompleteAllAsync();
            var units = await _unitsConfigurationService.GetAsync(car.VIN, car.EngineCode, car.EcuArchitecture);

            // Keeps the definitions the user selected plus the one this alert already uses, so the
            // current definition is listed even when it is not selected.
            var definitions = userDefinitions
                .Where(x => x.Selected || x.DefinitionCode == _config.Item.DefinitionCode)
                .Select(u => locators.FirstOrDefault(x => x.Item3 == _config.Item.ModuleId && x.Item1.Code == u.DefinitionCode))
                .Where(u => u.Item1 != null)
                .Select(u => (u.Item1, u.Item2, units.FirstOrDefault(x => x.SourceGroup == u.Item1.Group)))
                .Where(u => u.Item3 != null)
                .Select(x =>
                {
                    // Bounds default to -3000 and 3000 when the locator gives none, and the
                    // precision starts at 0.
                    var min = x.Item2.Min ?? -3000;
                    var max = x.Item2.Max ?? 3000;
                    var precision = 0;

                    // Conversion into the destination unit happens only when both bounds are known
                    // and the units differ; otherwise the raw or default bounds and precision 0
                    // are kept.
                    if (x.Item2.Min != null && x.Item2.Max != null && x.Item1.Unit != x.Item3.DestinationUnit)
                    {
                        (min, max, precision) = _measurementTransformer.TransformByUnit(x.Item1.Group, x.Item1.Unit, x.Item2.Min.Value, x.Item2.Max.Value, x.Item3.DestinationUnit);
                    }

                    return new LoggerDefinitionViewModel(carConfig, x.Item1, x.Item3.DestinationUnit, min, max, precision, _config.Item.ModuleId);
                });
            // The query is deferred and runs only here, when the collection copies it.
            AvailableLoggerDefinitions = new ObservableCollection<LoggerDefinitionViewModel>(definitions);
        }

        private void UpdateState(LoggerAlertUserConfiguration state)
        {
            OnPropertyChanged(nameof(ModuleName));
            Enabled = state.Enabled;
            // Every value returned by Enum.GetValues has an entry here, so First finds the stored
            // type when it is one of those values.
            SelectedAlertType = AvailableAlertTypes.First(x => (LoggerAlertType)x.PreferenceType == state.Type);
            // Falls back to the first available definition when the stored code is not in the
            // list; an empty list makes First throw.
            SelectedLoggerDefinition = AvailableLoggerDefinitions.FirstOrDefault(x => x.DefinitionCode == state.DefinitionCode) ?? AvailableLoggerDefinitions.First();
            // These are assigned after the definition, so the stored values skip the setter's
            // clamping; a missing argument reads as 0 through ElementAtOrDefault.
            AlertArgument0 = state.Arguments.ElementAtOrDefault(0);
            AlertArgument1 = state.Arguments.ElementAtOrDefault(1);
            AlertName = state.AlertName;
        }

        private async void Submit(object obj)
        {
            // Builds a fresh configuration instead of editing _config.Item. Both thresholds are
            // stored whatever the alert type, and the name and code fields come from the chosen
            // definition.
            var config = new LoggerAlertUserConfiguration
            {
                ModuleId = _config.Item.ModuleId,
                A2lMeasurementName = SelectedLoggerDefinition.A2lMeasurementName,
                Name = SelectedLoggerDefinition.Name,
                Arguments = new List<double> { AlertArgument0, AlertArgument1 },
                DefinitionCode = SelectedLoggerDefinition.DefinitionCode,
                Enabled = Enabled,
                Type = (LoggerAlertType)SelectedAlertType.PreferenceType,
                AlertName = AlertName
            };

           // AddMode and CorrelationId are passed back unchanged from the incoming navigation
           // arguments.
           await _navigationService.NavigateToPreviousAsync(new LoggerAlertItemPageSubmitResult(config, _config.AddMode, _config.CorrelationId));
        }
    }
}
