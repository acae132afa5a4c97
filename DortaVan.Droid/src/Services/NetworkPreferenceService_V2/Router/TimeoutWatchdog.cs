/*
 * Invokes a callback after about ten seconds unless a cancellation token is signalled first.
 * Create starts the polling loop and returns the token source, which the caller cancels to disarm
 * the timeout.
 */
using NLog;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2.Router
{
    public class TimeoutWatchdog
    {
        private readonly ILogger _logger;
        private readonly Action _timeoutAction;

        public TimeoutWatchdog(ILogger logger, Action timeoutAction)
        {
            _logger = logger;
            _timeoutAction = timeoutAction;
        }

        public void Run(CancellationToken ct)
        {
            // The async lambda's task is discarded, so Run returns at once while the loop
            // continues in the background.
            Task.Factory.StartNew(async () =>
            {
                await RunLoop(ct);
            });
        }

        public static CancellationTokenSource Create(ILogger logger, Action timeoutAction)
        {
            var cts = new CancellationTokenSource();
            var watchdog = new TimeoutWatchdog(logger, timeoutAction);
            watchdog.Run(cts.Token);
            return cts;
        }

        private async Task RunLoop(CancellationToken ct)
        {
            var sw = Stopwatch.StartNew();

            // Polling every 100 ms means cancellation is noticed within about that interval, and
            // the action fires roughly 10.0 to 10.1 seconds after start.
            while (!ct.IsCancellationRequested &&
                   sw.Elapsed < TimeSpan.FromSeconds(10))
            {
                await Task.Delay(100);
            }

            // Checked again so that a cancellation arriving during the last delay still suppresses
            // the action.
            if (!ct.IsCancellationRequested)
            {
                _logger.Info("[TIMEOUT_WATCHDOG] Triggered");
                _timeoutAction();
            }
        }
    }
}
