/*
 * Pairs a LoggerAlertDestinationType with its localized label, looked up by a resource key built
 * from the enum value's name.
 */
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Localization;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerAlertDestinationTypeItemViewModel : OptionalItemViewModel
    {
        public LoggerAlertDestinationType Type { get; }

        public LoggerAlertDestinationTypeItemViewModel(LoggerAlertDestinationType type)
            : base(TranslateHelper.GetString($"LoggerAlertsPreferencesView_AlertDestinations_{type}"))
        {
            Type = type;
        }
    }
}
