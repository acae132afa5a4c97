/*
 * Ways a gauge can be drawn: as a rectangle or circular.
 */
namespace DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;

public enum GaugePresentationType {
    Rectangle,
    Circular,
}
