/*
 * Reads the stream continuously with chained BeginRead callbacks, building length-prefixed
 * telegrams in one reusable buffer. Each telegram has a 6-byte header: its first four bytes give
 * the payload length big-endian and its sixth byte gives the type. A complete telegram goes to the
 * data or ack/nack synchronizer, and type 0x12 telegrams get an immediate reply on the stream.
 * Each callback arms the next read, which shares the fill position and timestamp fields. Reading
 * starts in the constructor and ends once cancellation is seen, zero bytes arrive or a read cannot
 * be started.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using NLog;

namespace DortaVan.Ecu.Client.Connection.Standard
{
    public class StandardTransmitterReader
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly NetworkStream _stream;
        /// <summary>
        /// Holds one telegram of up to 0x10010 bytes; larger declared lengths are drained and
        /// dropped.
        /// </summary>
        private readonly byte[] _diagBuffer = new byte[0x10010];

        private readonly ReceiveDataSynchronizer _dataLocks;
        private readonly ReceiveDataSynchronizer _ackNackLocks;
        private readonly CancellationToken _cts;

        /// <summary>
        /// Its header declares a 2-byte payload, so the reply is 8 bytes with type byte 0x13.
        /// </summary>
        private static readonly byte[] KeepAliveFrame = { 0x00, 0x00, 0x00, 0x02, 0x00, 0x13, 0x00, 0xF4 };

        /// <summary>
        /// Count of bytes of the current telegram already in the buffer; the next read writes at
        /// this offset.
        /// </summary>
        private int _tcpDiagRecLen;
        private Stopwatch _lastTcpDiagRecTime;

        public StandardTransmitterReader(NetworkStream stream, ReceiveDataSynchronizer dataLocks,
            ReceiveDataSynchronizer ackNackLocks, CancellationToken cancellationToken)
        {
            _stream = stream;
            _dataLocks = dataLocks;
            _ackNackLocks = ackNackLocks;
            _cts = cancellationToken;
            StartReadTcpDiag(6);
        }

        private bool StartReadTcpDiag(int telLength)
        {
            try
            {
                if (_cts.IsCancellationRequested)
                {
                    return false;
                }

                // Requests only the bytes still missing up to telLength, so a read never runs into
                // the next telegram; for example with 4 of 6 header bytes present it asks for 2.
                _stream.BeginRead(_diagBuffer, _tcpDiagRecLen, telLength - _tcpDiagRecLen, TcpDiagReceiver, _stream);
            }
            catch (Exception e)
            {
                Logger.Error(e, "StartReadTcpDiag error");
                return false;
            }

            return true;
        }

        private void TcpDiagReceiver(IAsyncResult ar)
        {
            try
            {
                if (_cts.IsCancellationRequested)
                {
                    return;
                }

                var bytesRead = _stream.EndRead(ar);
                // Zero bytes means the car closed the connection, so reading stops here instead of
                // re-arming a read that ends at once again.
                if (bytesRead == 0)
                {
                    return;
                }

                // A partial telegram older than 300 ms is discarded: the bytes just read, which
                // landed after it, move to the start, so stale bytes do not prefix the next frame.
                if (_tcpDiagRecLen > 0 && _lastTcpDiagRecTime != null && _lastTcpDiagRecTime.ElapsedMilliseconds > 300)
                {
                    Array.Copy(_diagBuffer, _tcpDiagRecLen, _diagBuffer, 0, bytesRead);
                    _tcpDiagRecLen = 0;
                }

                if (bytesRead > 0)
                {
                    _lastTcpDiagRecTime = Stopwatch.StartNew();
                    _tcpDiagRecLen += bytesRead;
                }

                // The target defaults to the 6-byte header, which is what the next read uses after
                // a telegram is handled or dropped.
                int telLength = 6;
                if (_tcpDiagRecLen < 6)
                {
                    //header incomplete, keep reading
                    StartReadTcpDiag(telLength);
                    return;
                }

                // For example header 00 00 00 05 00 01 gives 11, so after the header 5 more bytes
                // are requested at offset 6.
                var telLen = GetTelegramLength();
                if (_tcpDiagRecLen == telLen)
                {
                    HandleTelegram(telLen);
                }
                else if (_tcpDiagRecLen > telLen)
                {
                    // A fill past the declared length cannot form a telegram, so the bytes are
                    // dropped.
                    _tcpDiagRecLen = 0;
                }
                else if (telLen > _diagBuffer.Length)
                {
                    // A declared length larger than the buffer cannot be stored; the bytes already
                    // available are discarded and reading restarts at a header.
                    while (_stream.DataAvailable)
                    {
                        _stream.ReadByte();
                    }

                    _tcpDiagRecLen = 0;
                }
                else
                {
                    telLength = (int)telLen;
                }

                StartReadTcpDiag(telLength);
            }
            catch (Exception e)
            {
                // Any failure drops the partial telegram and restarts with a header read.
                Logger.Error(e, "TcpDiagReceiver error");
                _tcpDiagRecLen = 0;
                StartReadTcpDiag(6);
            }
        }

        private void HandleTelegram(long telLen)
        {
            // Byte 5 selects the destination; types not listed here are dropped.
            switch (_diagBuffer[5])
            {
                case 0x01:
                    _dataLocks.Enqueue(_diagBuffer, telLen, _tcpDiagRecLen);
                    break;
                case 0x02:
                case 0xFF:
                    _ackNackLocks.Enqueue(_diagBuffer, telLen, _tcpDiagRecLen);
                    break;
                case 0x12:
                    // The reply is built in the receive buffer itself. This relies on the fill
                    // position being reset right after. The lock keeps it out of a request the
                    // transmitter is writing.
                    Array.Copy(KeepAliveFrame, _diagBuffer, 8);
                    lock (_stream)
                    {
                        _stream.Write(_diagBuffer, 0, 8);
                    }
                    break;
            }

            // This reset lets the next read start a new header at offset 0.
            _tcpDiagRecLen = 0;
        }

        private long GetTelegramLength()
        {
            // The 32-bit length is widened to long so adding 6 cannot overflow; for example 00 00
            // 00 02 gives 8.
            return ((long)_diagBuffer[0] << 24 | (long)_diagBuffer[1] << 16 | (long)_diagBuffer[2] << 8 | _diagBuffer[3]) + 6L;
        }
    }
}
