/*
 * Shows one checkbox per alert destination type and writes the checked set back into the car's
 * logger preferences. OnNavigatedToAsync builds the list from the saved car configuration.
 * SubmitAsync reads the configuration again, replaces only the destination list and applies it.
 * AlertDestinations stays null until OnNavigatedToAsync has run, so SubmitAsync depends on that
 * call having come first.
 */
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerAlertsPreferencesViewModel : BaseViewModel
    {
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private bool _selected;
        private ObservableCollection<LoggerAlertDestinationTypeItemViewModel> _alertDestinations;

        public bool Selected
        {
            get { return _selected; }
            set { SetProperty(ref _selected, value); }
        }

        public ObservableCollection<LoggerAlertDestinationTypeItemViewModel> AlertDestinations
        {
            get { return _alertDestinations; }
            private set { SetProperty(ref _alertDestinations, value); }
        }

        public LoggerAlertsPreferencesViewModel(ILoggerPreferenceService loggerPreferenceService)
        {
            _loggerPreferenceService = loggerPreferenceService;
        }

        public async Task OnNavigatedToAsync()
        {
            var preferences = await _loggerPreferenceService.GetCarConfiguration();

            // Every enum value gets a row, in Enum.GetValues order. A row is pre-checked only when
            // the saved configuration already contains that type.
            AlertDestinations = new ObservableCollection<LoggerAlertDestinationTypeItemViewModel>(System.Enum
                .GetValues(typeof(LoggerAlertDestinationType))
                .Cast<LoggerAlertDestinationType>()
                .Select(x => new LoggerAlertDestinationTypeItemViewModel(x)
                {
                    IsChecked = preferences.AlertDestinationTypes.Contains(x)
                }));
        }

        public async Task SubmitAsync()
        {
            // A fresh copy is fetched so that every other setting is written back as loaded.
            var conf = await _loggerPreferenceService.GetCarConfiguration();
            // If nothing is checked, this saves an empty list.
            conf.AlertDestinationTypes = AlertDestinations.Where(x => x.IsChecked).Select(x => x.Type).ToList();

            await _loggerPreferenceService.ApplyConfiguration(conf);
        }
    }
}
