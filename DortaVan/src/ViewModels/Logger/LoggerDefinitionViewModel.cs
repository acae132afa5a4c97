using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;

namespace DortaVan.ViewModels.Logger
{
    /// <summary>
    /// A measurement an alert may watch: its name as the car's logger preferences present it, and
    /// its range and unit in the user's unit.
    /// </summary>
    public class LoggerDefinitionViewModel : BaseViewModel, ILoggerDefinitionName
    {
        private readonly CarLoggerPreferenceConfiguration _config;
        private readonly LoggerDefinitionRecord _definition;

        public LoggerDefinitionViewModel(CarLoggerPreferenceConfiguration config, LoggerDefinitionRecord definition, string unit,
            double min, double max, int displayPrecision, ModuleId moduleId)
        {
            _config = config;
            _definition = definition;
            Unit = unit;
            Min = min;
            Max = max;
            DisplayPrecision = displayPrecision;
            ModuleId = moduleId;
        }

        public ModuleId ModuleId { get; }
        public string DefinitionCode => _definition.Code;
        public string Name => _definition.Name;
        public string A2lMeasurementName => _definition.A2lMeasurementName;
        public string DisplayName => this.ToDisplayName(_config.PresentA2lMeasurementName, _config.DualEcusAvailable);
        public string ModuleName => ModuleId.ToModuleName();
        public string Unit { get; }
        public double Min { get; }
        public double Max { get; }
        public int DisplayPrecision { get; }
    }
}
