/*
 * An open ECU connection that exposes its context, sends a request and returns the response
 * asynchronously, and is disposed asynchronously.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Connection;

public interface IEcuConnection : IAsyncDisposable
{
    EcuConnectionContext Context { get; }

    Task<EcuResponse> Send(EcuRequest request);
}
