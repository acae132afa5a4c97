/*
 * Reports a car detection outcome. Dispose passes this result to the optional callback given at
 * construction, so its creator can release related resources; with no callback, Dispose does
 * nothing.
 */
using System;

namespace DortaVan.Flasher.Services.Cars.Connectivity
{
    public class CarDetectionResult : IDisposable
    {
        private readonly Action<IDisposable> _disposeAction;
        public bool DetectionSkipped { get; }
        public bool? Detected { get; }

        public CarDetectionResult(Action<IDisposable> disposeAction = null, bool? detected = null, bool detectionSkipped = false)
        {
            _disposeAction = disposeAction;
            Detected = detected;
            DetectionSkipped = detectionSkipped;
        }

        public void Dispose()
        {
            _disposeAction?.Invoke(this);
        }
    }
}
