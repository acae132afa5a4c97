/*
 * Opens an ECU connection asynchronously to the given host and port.
 */
using System.Threading.Tasks;

namespace DortaVan.Ecu.Client.Connection;

public interface IEcuConnectionFactory
{
    Task<IEcuConnection> CreateAsync(string host, int port);
}
