using System.Collections.Generic;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.ViewModels.Logger
{
    /// <summary>
    /// The unit chosen (Option) for one group of measurements, from the units the group may show.
    /// </summary>
    public class LoggerUnitUserConfigurationOptionalItemViewModel : OptionalItemViewModel
    {
        public LoggerUnitUserConfigurationOptionalItemViewModel(LoggerUnitUserConfiguration configuration, IReadOnlyList<string> availableUnits)
            : base(configuration.DestinationUnit)
        {
            SourceGroup = configuration.SourceGroup;
            AvailableUnits = availableUnits;
        }

        public string SourceGroup { get; }

        public IReadOnlyList<string> AvailableUnits { get; }
    }
}
