/*
 * Measurement name provider that also exposes an asynchronous InitAsync step.
 */
using DortaVan.Ecu.Logger.FileLogger;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger {
    public interface IConfigurableMeasurementNameProvider : IMeasurementNameProvider {
        Task InitAsync();
    }
}
