/*
 * Decides from the PEDAL_POSITION measurement when to start or stop a log automatically, and
 * requires the pedal to stay in range for some time before saying yes. The start check and the
 * stop check each keep their own timestamp. Each timestamp is set on the first qualifying sample
 * and cleared on an out-of-range one, and Reset clears both.
 */
using System;
using System.Linq;
using DortaVan.Ecu.Common;

namespace DortaVan.Ecu.Logger.FileLogger
{
    public class PedalPositionAutoLogDetector : IAutoLogDetector
    {
        private readonly IDateTimeProvider _dateTimeProvider;
        private DateTime? _startLogCheckTimestamp;
        private DateTime? _stopLogCheckTimestamp;
        private const string MeasurementName = "PEDAL_POSITION";

        public PedalPositionAutoLogDetector(
            IDateTimeProvider dateTimeProvider)
        {
            _dateTimeProvider = dateTimeProvider;
        }

        public bool ShouldStartLog(LogMeasurements measurements)
        {
            // A missing measurement returns false without clearing the timer, so the hold keeps
            // running across such samples.
            if (!TryGetMeasurement(measurements, out var measurement))
            {
                return false;
            }

            // Start needs a value of at least 45 held for 500 ms or more. For example, samples of
            // 60 at 0 ms and at 500 ms return false and then true.
            if (measurement.Value < 45)
            {
                _startLogCheckTimestamp = null;
                return false;
            }

            // The timer is set on the first qualifying sample and cleared when the pedal drops
            // below 45, so the hold restarts with the next press.
            _startLogCheckTimestamp ??= _dateTimeProvider.GetUtcNow();

            var difference = _dateTimeProvider.GetUtcNow() - _startLogCheckTimestamp.Value;
            return difference >= TimeSpan.FromMilliseconds(500);
        }

        public bool ShouldStopLog(LogMeasurements measurements)
        {
            if (!TryGetMeasurement(measurements, out var measurement))
            {
                return false;
            }

            // Stop needs a value of 5 or less held strictly longer than 2 s, so a sample exactly 2
            // s after the first low one still returns false.
            if (measurement.Value > 5)
            {
                _stopLogCheckTimestamp = null;
                return false;
            }

            _stopLogCheckTimestamp ??= _dateTimeProvider.GetUtcNow();

            var difference = _dateTimeProvider.GetUtcNow() - _stopLogCheckTimestamp.Value;
            return difference > TimeSpan.FromSeconds(2);
        }

        public void Reset()
        {
            _startLogCheckTimestamp = null;
            _stopLogCheckTimestamp = null;
        }

        private bool TryGetMeasurement(LogMeasurements measurements, out LogMeasurement measurement)
        {
            measurement = measurements.Measurements.FirstOrDefault(x => x.Code == MeasurementName);
            return measurement.Code != null;
        }
    }
}
