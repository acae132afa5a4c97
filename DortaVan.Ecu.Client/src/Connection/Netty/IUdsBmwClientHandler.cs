/*
 * Publishes received responses through the DataArrived event, and is disposable.
 */
using System;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Connection.Netty;

public interface IUdsBmwClientHandler : IDisposable
{
    event EventHandler<RawEcuResponse> DataArrived;
}
