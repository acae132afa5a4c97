/*
 * Loads and saves logger preferences for each vehicle in a cache, keyed by the connected car's
 * VIN. GetCarConfiguration returns the cached configuration or, if none is found, builds a default
 * one without storing it. ApplyConfiguration stores a clone stamped with the connected car's VIN
 * and then raises CarConfigChanged with that clone. Both methods ask the DCAN service for the
 * connected car before touching the cache.
 */
namespace DortaVan.Flasher.Services.CarLogger.LoggerPreferences
{
    using System;
    using System.Threading.Tasks;
    using DortaVan.Cache;
    using DortaVan.Flasher.Services.Cars;

    public class LoggerPreferenceService : ILoggerPreferenceService
    {
        /// <summary>
        /// Prefix for every cache key built by GetKey, so changing it means entries stored under
        /// the old prefix are no longer found.
        /// </summary>
        private const string ConfigurationUserAttributeKey = "LoggerPreferenceConfiguration.V3";

        private readonly IDCANService _dCANService;
        private readonly ICacheService _cacheService;

        /// <summary>
        /// Occurs when [car configuration changed].
        /// </summary>
        public event EventHandler<CarLoggerPreferenceConfiguration> CarConfigChanged;

        public LoggerPreferenceService(IDCANService dCANService, ICacheService cacheService)
        {
            this._dCANService = dCANService;
            this._cacheService = cacheService;
        }

        public async Task<CarLoggerPreferenceConfiguration> GetCarConfiguration()
        {
            var car = await _dCANService.GetConnectedCar();
            var cacheKey = GetKey(car.VIN);
            var config = await _cacheService.GetObject<CarLoggerPreferenceConfiguration>(cacheKey);

            // The defaults are not written to the cache, so until ApplyConfiguration runs, each
            // call returns a newly built default.
            if (config == null)
            {
                config = new CarLoggerPreferenceConfiguration();
                config.VIN = car.VIN;
                config.ModuleLoggingPreference = ModuleLoggingPreferenceType.MasterOnly;
                config.PresentA2lMeasurementName = false;
                config.StartLoggerInstantlyOnPageNavigation = CarLoggerPreferenceConfiguration.GetDefaultStartLoggerInstantlyOnPageNavigation(car);
                config.DualEcusAvailable = car.DualEcus;
                config.AlertDestinationTypes = new System.Collections.Generic.List<LoggerAlertDestinationType>() { LoggerAlertDestinationType.Sound };
            }

            return config;
        }

        public async Task ApplyConfiguration(CarLoggerPreferenceConfiguration config)
        {
            if (config == null)
            {
                return;
            }

            var car = await _dCANService.GetConnectedCar();
            // The VIN is set on the clone, and the cache and the event both receive that same
            // clone.
            var cloned = config.Clone();
            cloned.VIN = car.VIN;
            var cacheKey = GetKey(car.VIN);
            await _cacheService.InsertObject(cacheKey, cloned);
            CarConfigChanged?.Invoke(this, cloned);
        }

        /// <summary>
        /// For example, VIN "ABC" gives the key "LoggerPreferenceConfiguration.V3.ABC".
        /// </summary>
        private string GetKey(string vin) => $"{ConfigurationUserAttributeKey}.{vin}";
    }
}
