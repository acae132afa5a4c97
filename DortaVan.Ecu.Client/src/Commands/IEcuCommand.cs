using MediatR;

namespace DortaVan.Ecu.Client.Commands
{
    /// <summary>
    /// A MediatR request sent over an ECU connection.
    /// </summary>
    public interface IEcuCommand<TResponse> : IRequest<TResponse>
    {
    }
}
