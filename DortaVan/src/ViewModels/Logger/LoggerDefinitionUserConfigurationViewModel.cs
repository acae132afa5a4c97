/*
 * Wraps one stored logger definition as a checkable option. It takes the initial checked state
 * from the stored Selected flag. Its label comes from ToDisplayName and can be recomputed through
 * UpdateGaugeName when the display flags change.
 */
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerDefinitionUserConfigurationViewModel : OptionalItemViewModel
    {
        private readonly LoggerDefinitionUserConfiguration _config;

        public string DefinitionCode => _config.DefinitionCode;

        /// <summary>
        /// A missing dependency list reads as an empty array, and a new array is created on each
        /// read.
        /// </summary>
        public string[] DependendOn => _config.DependendOn ?? new string[0];

        public string A2lMeasurementName => _config.A2lMeasurementName;

        public string Name => _config.Name;

        public LoggerDefinitionUserConfigurationViewModel(LoggerDefinitionUserConfiguration config, bool presentA2lName, bool dualEcusAvailable) : base(config.Name)
        {
            _config = config;
            IsChecked = config.Selected;

            UpdateGaugeName(presentA2lName, dualEcusAvailable);
        }

        /// <summary>
        /// Only the displayed label changes, and IsChecked is left alone.
        /// </summary>
        public void UpdateGaugeName(bool presentA2lName, bool dualEcusAvailable)
        {
            Option = _config.ToDisplayName(presentA2lName, dualEcusAvailable);
        }
    }
}
