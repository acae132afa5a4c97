/*
 * A logging session that can be started and stopped, is disposed asynchronously, and reports
 * connection loss or a VIN mismatch.
 */
using System;

namespace DortaVan.Ecu.Logger;

public interface ILoggerScope : IAsyncDisposable
{
    event EventHandler ConnectionLost;
    event EventHandler VinMismatchDetected;
    bool Started { get; }
    void Start();
    void Stop();
}
