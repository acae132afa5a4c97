/*
 * Answers separate start and stop checks for a LogMeasurements value, and offers a parameterless
 * Reset.
 */
namespace DortaVan.Ecu.Logger.FileLogger
{
    public interface IAutoLogDetector
    {
        bool ShouldStartLog(LogMeasurements measurements);

        bool ShouldStopLog(LogMeasurements measurements);

        void Reset();
    }
}
