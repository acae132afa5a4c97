using DortaVan.Ecu.Logger;

namespace DortaVan.Flasher.Services.CarLogger.Gauges {
    /// <summary>
    /// Converts a gauge's range to another unit and returns the matching display precision.
    /// </summary>
    public interface IGaugeLogMeasurementTransformer {
        (double Min, double Max, int Precision) TransformByUnit(string sourceGroup, string sourceUnit, double sourceMin, double sourceMax, string destinationUnit);

        (double Min, double Max, int Precision) TransformByUnit(LogMeasurement measurement, string sourceUnit, double sourceMin, double sourceMax);
    }
}
