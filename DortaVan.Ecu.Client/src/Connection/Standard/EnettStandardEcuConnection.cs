/*
 * Implements IEcuConnection on a connected TcpClient by handing each request to a
 * StandardTransmitter, whose reader starts when the transmitter is constructed. Stream and socket
 * errors become an EcuConnectionException with the ConnectionLost code. Any other failure is
 * logged and returned as an unknown-error response instead of being thrown. Disposal stops the
 * transmitter before the stream and socket are closed.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Client.Connection.Standard
{
    public class EnettStandardEcuConnection : IEcuConnection, IAsyncDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly TcpClient _tcpClient;
        private readonly NetworkStream _stream;
        private readonly StandardTransmitter _transmitter;

        public EcuConnectionContext Context { get; }

        public EnettStandardEcuConnection(EcuConnectionContext context, TcpClient tcpClient)
        {
            Context = context;
            _tcpClient = tcpClient;
            // GetStream needs a connected client, and the transmitter built next starts reading
            // this stream at once.
            _stream = _tcpClient.GetStream();
            _transmitter = new StandardTransmitter(_stream);
        }

        public async Task<EcuResponse> Send(EcuRequest request)
        {
            try
            {
                return await _transmitter.Send(request);
            }
            catch (IOException ex)
            {
                Logger.Info(ex, "Ecu channel closed. Send messages not allowed");
                throw new EcuConnectionException(EcuConnectionException.ErrorCodes.ConnectionLost);
            }
            catch (SocketException ex)
            {
                Logger.Info(ex, "Ecu channel closed. Send messages not allowed");
                throw new EcuConnectionException(EcuConnectionException.ErrorCodes.ConnectionLost);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Error while sending request to ecu");
                return EcuResponse.UnknownError();
            }
        }

        public async ValueTask DisposeAsync()
        {
            try
            {
                // Disposing the transmitter first cancels the reader's token, so its callbacks
                // stop re-arming before the stream is closed under it.
                _transmitter.Dispose();
                _stream.Close();
                _tcpClient.Close();
                _tcpClient.Dispose();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Dispose error");
            }

            // Errors are logged rather than rethrown, so disposal runs to the end; the yield only
            // gives the method an await.
            await Task.Yield();
        }
    }
}
