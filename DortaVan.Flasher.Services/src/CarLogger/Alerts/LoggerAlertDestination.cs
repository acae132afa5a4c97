using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Ecu.Logger.Alerts;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Localization.Resources;
using NLog;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.CarLogger.Alerts
{
    /// <summary>
    /// Tells the user of an alert through every destination chosen in the car's logger preferences.
    /// </summary>
    public class LoggerAlertDestination : ILoggerAlertDestination
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const double VibrationMilliseconds = 500;

        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private readonly ISoundPlayer _soundPlayer;
        private readonly IUserDialogs _userDialogs;

        public LoggerAlertDestination(ILoggerPreferenceService loggerPreferenceService, ISoundPlayer soundPlayer, IUserDialogs userDialogs)
        {
            _loggerPreferenceService = loggerPreferenceService;
            _soundPlayer = soundPlayer;
            _userDialogs = userDialogs;
        }

        /// <summary>
        /// Called from the logger loop, so the notification runs in the background and never blocks it.
        /// </summary>
        public void Notify(AlertOccured alert)
        {
            _ = NotifyAsync(alert);
        }

        private async Task NotifyAsync(AlertOccured alert)
        {
            try
            {
                var preferences = await _loggerPreferenceService.GetCarConfiguration();
                var name = string.IsNullOrEmpty(alert.AlertName) ? alert.ToDisplayName(preferences.PresentA2lMeasurementName) : alert.AlertName;
                var message = $"{name}: {alert.Measurement.Value.ToString("F" + alert.Measurement.Precision)} {alert.Measurement.Unit}";
                await Task.WhenAll(preferences.AlertDestinationTypes.Distinct().Select(x => NotifyAsync(x, message)));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not notify logger alert");
            }
        }

        private Task NotifyAsync(LoggerAlertDestinationType destination, string message)
        {
            switch (destination)
            {
                case LoggerAlertDestinationType.Sound:
                    return _soundPlayer.PlayAsync();
                case LoggerAlertDestinationType.Vibration:
                    Vibration.Vibrate(VibrationMilliseconds);
                    return Task.CompletedTask;
                case LoggerAlertDestinationType.Popup:
                    return _userDialogs.AlertAsync(message, null, AppResources.Ok);
                case LoggerAlertDestinationType.Toast:
                    _userDialogs.Toast(message);
                    return Task.CompletedTask;
                default:
                    throw new ArgumentOutOfRangeException(nameof(destination));
            }
        }
    }
}
