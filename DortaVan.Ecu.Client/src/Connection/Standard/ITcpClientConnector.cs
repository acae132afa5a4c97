/*
 * Returns a TcpClient connected asynchronously to the given host and port.
 */
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Client.Connection.Standard;

public interface ITcpClientConnector
{
    Task<TcpClient> ConnectAsync(string host, int port);
}
