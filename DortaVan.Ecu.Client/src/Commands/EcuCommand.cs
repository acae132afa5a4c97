/*
 * Base request type that gives a handler the ECU connection its requests are sent over.
 */
using MediatR;
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class EcuCommand<TResponse> : IEcuCommand<TResponse>
    {
        public IEcuConnection EcuConnection { get; }

        public EcuCommand(IEcuConnection ecuConnection)
        {
            EcuConnection = ecuConnection;
        }
    }
}
