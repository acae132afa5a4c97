using System.Threading.Tasks;
using DortaVan.Cache;
using DortaVan.Ecu.Logger.Alerts;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.Flasher.Services.CarLogger.Alerts
{
    /// <summary>
    /// Builds the alert handler of one logging session from the car's stored alerts.
    /// </summary>
    public class LoggerAlertMeasurementHandlerFactory : ILoggerAlertMeasurementHandlerFactory
    {
        private readonly ILoggerAlertDestination _loggerAlertDestination;
        private readonly IRepository<LoggerAlertUserConfiguration> _repository;

        public LoggerAlertMeasurementHandlerFactory(ILoggerAlertDestination loggerAlertDestination, IRepository<LoggerAlertUserConfiguration> repository)
        {
            _loggerAlertDestination = loggerAlertDestination;
            _repository = repository;
        }

        public async Task<ILoggerAlertMeasurementHandler> CreateAsync(Models.Car car)
        {
            var handler = new LoggerAlertMeasurementHandler(car.VIN, _loggerAlertDestination, _repository);
            await handler.InitAsync();
            return handler;
        }
    }
}
