/*
 * Opens a TcpClient with Nagle's algorithm disabled, racing the connect against a 3-second delay.
 */
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Client.Connection.Standard
{
    public class TcpClientConnector : ITcpClientConnector
    {
        public async Task<TcpClient> ConnectAsync(string host, int port)
        {
            var client = new TcpClient();
            client.NoDelay = true;
            client.Client.NoDelay = true;
            
            var timeout = Task.Delay(3000);
            var connectTask = client.ConnectAsync(host, port);

            // If the delay finishes first, the ConnectionLost code is thrown; otherwise awaiting
            // the connect task rethrows any connect failure.
            if (await Task.WhenAny(timeout, connectTask) == timeout)
            {
                throw new EcuConnectionException(EcuConnectionException.ErrorCodes.ConnectionLost);
            }

            await connectTask;

            return client;
        }
    }
}
