/*
 * Wraps one stored logger alert configuration as a list row for display and quick edits. Name,
 * DisplayName, Arguments and the module fields are computed from the wrapped configuration on
 * every read, so Update must raise change notifications for them whenever the configuration or its
 * type changes. The row's commands cycle the alert type, toggle the enabled flag, and open the
 * alert item page for editing, passing this row's CorrelationId along. GetFinalConfiguration
 * returns a copy carrying the current type and enabled flag.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels.Logger.Models;
using System;
using System.Linq;
using System.Windows.Input;
using static DortaVan.Ecu.Logger.Configuration.User.Storage.LoggerDefinitionNameExtensions;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerAlertDefinitionConfigurationViewModel : BaseViewModel, IFilterableViewModel
    {
        private readonly bool _dualEcusAvailable;
        private readonly bool _presentA2lName;
        private readonly INavigationService _navigationService;
        private LoggerAlertUserConfiguration _config;
        private bool _enabled;
        private PreferenceTypeViewModel _alertType;

        public string ModuleName => _config.ModuleId.ToModuleName();
        public ModuleId ModuleId => _config.ModuleId;
        public string DefinitionCode => _config.DefinitionCode;
        public string Name => _config.ToDisplayName(_presentA2lName, _dualEcusAvailable);

        public string DisplayName
        {
            get
            {
                // Falls back to the computed definition name when no custom alert name is set,
                // whether it is null or empty.
                if (string.IsNullOrEmpty(_config.AlertName))
                {
                    return _config.ToDisplayName(_presentA2lName, _dualEcusAvailable);
                }

                return _config.AlertName;
            }
        }

        public PreferenceTypeViewModel AlertType
        {
            get => _alertType;
            private set => SetProperty(ref _alertType, value);
        }

        /// <summary>
        /// Range types show both thresholds to two decimals, so 10 and 90.5 become "10.00 &lt;&gt;
        /// 90.50"; every other type shows only the first argument. ElementAt needs at least two
        /// arguments for range types and at least one otherwise.
        /// </summary>
        public string Arguments => AlertType?.PreferenceType switch
        {
            LoggerAlertType.InsideRange or LoggerAlertType.OutsideRange => string.Format("{0:F2} <> {1:F2}", _config.Arguments.ElementAt(0), _config.Arguments.ElementAt(1)),
            _ => _config.Arguments.ElementAt(0).ToString("F2")
        };
        public bool Enabled
        {
            get => _enabled;
            set => SetProperty(ref _enabled, value);
        }
        /// <summary>
        /// Created once per row and sent with the edit navigation; the item page returns it
        /// unchanged in its submit result.
        /// </summary>
        public Guid CorrelationId { get; } = Guid.NewGuid();
        public ICommand GoToAlertSettingsCommand { get; }
        public ICommand ChangeAlertTypeCommand { get; }
        public ICommand ChangeEnabledStateCommand { get; }

        public LoggerAlertDefinitionConfigurationViewModel(INavigationService navigationService, LoggerAlertUserConfiguration config, bool presentA2lName, bool dualEcusAvailable)
        {
            _presentA2lName = presentA2lName;
            _dualEcusAvailable = dualEcusAvailable;
            _navigationService = navigationService;
            _config = config;

            GoToAlertSettingsCommand = new TraceableCommand(GoToAlertSettings, "GoToAlertSettings");
            ChangeAlertTypeCommand = new TraceableCommand(ChangeAlertType, "ChangeAlertType");
            // The chained assignment flips the view-model flag first, then writes the same new
            // value into the wrapped configuration, so the two stay in step.
            ChangeEnabledStateCommand = new TraceableCommand(() => _config.Enabled = Enabled = !Enabled, "ChangeEnabledState");

            Update(config);
        }

        public void Update(LoggerAlertUserConfiguration config)
        {
            _config = config;
            AlertType = new PreferenceTypeViewModel(_config.Type);
            Enabled = _config.Enabled;
            // Name, Arguments and DisplayName have no setters and read _config directly, so they
            // are notified by hand after the swap.
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(Arguments));
            OnPropertyChanged(nameof(DisplayName));
        }

        public void Update(LoggerAlertType type)
        {
            // Changes the wrapped configuration in place, so later reads of Arguments and
            // GetFinalConfiguration see the new type.
            _config.Type = type;
            AlertType = new PreferenceTypeViewModel(_config.Type);
            OnPropertyChanged(nameof(Arguments));
        }

        public LoggerAlertUserConfiguration GetFinalConfiguration()
        {
            var clonedConfig = _config.Clone();
            clonedConfig.Type = (LoggerAlertType)AlertType.PreferenceType;
            clonedConfig.Enabled = Enabled;

            return clonedConfig;
        }

        private void ChangeAlertType(object obj)
        {
            // Advances to the next LoggerAlertType in Enum.GetValues order; past the last entry it
            // wraps to the enum's zero value.
            var types = Enum.GetValues(typeof(LoggerAlertType)).Cast<LoggerAlertType>().ToList();
            var current = (LoggerAlertType) AlertType.PreferenceType;
            var nextIndex = types.IndexOf(current) + 1;
            Update(nextIndex >= types.Count ? 0 : types[nextIndex]);
        }

        private async void GoToAlertSettings(object obj)
        {
            await _navigationService.NavigateAsync(
                PageType.LoggerAlertItem,
                LoggerAlertItemPageNavigationArgs.Edit(_config, CorrelationId));
        }
    }
}
