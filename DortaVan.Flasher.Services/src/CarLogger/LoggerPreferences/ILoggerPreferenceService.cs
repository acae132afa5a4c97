/*
 * Contract for reading and applying the car logger preference configuration, plus a
 * CarConfigChanged event that carries a configuration.
 */
using System;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger.LoggerPreferences {
    public interface ILoggerPreferenceService {
        event EventHandler<CarLoggerPreferenceConfiguration> CarConfigChanged;

        Task<CarLoggerPreferenceConfiguration> GetCarConfiguration();

        Task ApplyConfiguration(CarLoggerPreferenceConfiguration configuration);
    }
}
