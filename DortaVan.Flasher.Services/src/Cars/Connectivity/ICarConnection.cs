/*
 * A disposable connection to a car, exposing its diagnostic handler and owner ID, and whether it
 * failed and why.
 */
using System;
using DiagProtocolInterface;

namespace DortaVan.Flasher.Services.Cars.Connectivity
{
    public interface ICarConnection : IDisposable
    {
        bool Failed { get; }
        Exception Reason { get; }
        UDS_BMW Handler { get; }
        string OwnerId { get; }
    }
}
