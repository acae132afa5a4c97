/*
 * Contract that converts a gauge's min and max into another unit and gives a display precision,
 * working from an explicit group and units or from a measurement.
 */
using DortaVan.Ecu.Logger;

namespace DortaVan.Flasher.Services.CarLogger.Gauges {
    public interface IGaugeLogMeasurementTransformer {
        (double transformedMin, double transformedMax, int displayPrecision) TransformByUnit(string sourceGroup, string sourceUnit, double sourceMin, double sourceMax, string destinationUnit);

        (double transformedMin, double transformedMax, int displayPrecision) TransformByUnit(LogMeasurement measurement, string sourceUnit, double sourceMin, double sourceMax);
    }
}
