/*
 * Chooses the name shown for a logged measurement from a per-car preference. InitAsync loads the
 * preference once, and the CarConfigChanged subscription made in the constructor keeps the flag
 * current afterwards. Until either happens the flag is false and plain names are used.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.FileLogger;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;

namespace DortaVan.Flasher.Services.CarLogger
{
    public class ConfigurableMeasurementNameProvider : IConfigurableMeasurementNameProvider, IMeasurementNameProvider
    {
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        private bool _a2lNameFirst;

        public ConfigurableMeasurementNameProvider(ILoggerPreferenceService loggerPreferenceService)
        {
            _loggerPreferenceService = loggerPreferenceService;
            _loggerPreferenceService.CarConfigChanged += OnCarConfigChanged;
        }

        public string GetName(LogMeasurement measurement)
        {
            // Example: with the preference on, a measurement whose A2L name is null or empty still
            // falls back to Name.
            if (_a2lNameFirst && !string.IsNullOrEmpty(measurement.A2lMeasurementName))
            {
                return measurement.A2lMeasurementName;
            }

            return measurement.Name;
        }

        public async Task InitAsync()
        {
            var preference = await _loggerPreferenceService.GetCarConfiguration();
            _a2lNameFirst = preference.PresentA2lMeasurementName;
        }

        private void OnCarConfigChanged(object sender, CarLoggerPreferenceConfiguration e)
        {
            _a2lNameFirst = e.PresentA2lMeasurementName;
        }
    }
}
