/*
 * Opens a TCP connection to an ECU endpoint and wraps it in an IEcuConnection tagged with a
 * host/port context. CreateAsync always takes the plain TcpClient path. There the injected
 * connector opens the socket, and the standard connection runs its own reader over the stream. A
 * second path builds the connection on a DotNetty channel instead. It gives the returned
 * connection a pipeline handler the connection also holds, and it is the only path that uses the
 * injected retry policy executor.
 */
using System.Net.Sockets;
using System.Threading.Tasks;
using DotNetty.Handlers.Flow;
using DotNetty.Transport.Bootstrapping;
using DotNetty.Transport.Channels;
using DotNetty.Transport.Channels.Sockets;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Client.Connection.Netty;
using DortaVan.Ecu.Client.Connection.Standard;

namespace DortaVan.Ecu.Client.Connection
{
    public class EcuConnectionFactory : IEcuConnectionFactory
    {
        private readonly IRetryPolicyExecutor _retryPolicyExecutor;
        private readonly ITcpClientConnector _tcpClientConnector;

        public EcuConnectionFactory(IRetryPolicyExecutor retryPolicyExecutor, ITcpClientConnector tcpClientConnector)
        {
            _retryPolicyExecutor = retryPolicyExecutor;
            _tcpClientConnector = tcpClientConnector;
        }

        /// <summary>
        /// Being virtual, this entry point can be overridden to return the DotNetty-based
        /// connection instead.
        /// </summary>
        public virtual async Task<IEcuConnection> CreateAsync(string host, int port)
        {
            return await CreateTcpClientConnectionAsync(host, port);
        }

        public async Task<IEcuConnection> CreateTcpClientConnectionAsync(string host, int port)
        {
            // Connect failures and the connector's timeout surface here as exceptions, and no
            // context or connection is created then.
            var client = await _tcpClientConnector.ConnectAsync(host, port);
            var context = new EcuConnectionContext(host, port);
            return new EnettStandardEcuConnection(context, client);
        }

        public async Task<IEcuConnection> CreateNettyConnectionAsync(string host, int port)
        {
            // The same handler instance goes into the pipeline and into the connection, so the
            // connection works with the object that receives the channel's inbound traffic.
            var udsBmwClientHandler = new UdsBmwClientHandler();
            // Each connection gets its own single-thread event loop. TcpNodelay disables Nagle
            // batching so short diagnostic frames go out at once, and AutoRead keeps the channel
            // reading without explicit read calls.
            var bs = new Bootstrap()
                .Group(new SingleThreadEventLoop())
                .Channel<TcpSocketChannel>()
                .Option(ChannelOption.TcpNodelay, true)
                .Option(ChannelOption.AutoRead, true)
                .Option(ChannelOption.SoReuseaddr, true)
                .Option(ChannelOption.SoReuseport, true)
                .Handler(new ActionChannelInitializer<ISocketChannel>(channel =>
                {
                    var pipeline = channel.Pipeline;
                    // FlowControlHandler is added before the client handler, so inbound messages
                    // pass through it first.
                    pipeline.AddLast(new FlowControlHandler());
                    pipeline.AddLast(udsBmwClientHandler);
                }));

            var channel = await bs.ConnectAsync(host, port);
            var context = new EcuConnectionContext(host, port);
            return new EnetNettyEcuConnection(_retryPolicyExecutor, context, udsBmwClientHandler, channel);
        }
    }
}
