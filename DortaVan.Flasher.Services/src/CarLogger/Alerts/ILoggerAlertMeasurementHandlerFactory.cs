/*
 * Contract that asynchronously builds an alert measurement handler for a given car.
 */
using DortaVan.Ecu.Logger.Alerts;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger.Alerts {
    public interface ILoggerAlertMeasurementHandlerFactory {
        Task<ILoggerAlertMeasurementHandler> CreateAsync(Models.Car car);
    }
}
