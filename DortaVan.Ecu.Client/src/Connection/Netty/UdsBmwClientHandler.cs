/*
 * Turns the stream of received bytes into frames. ChannelRead0 appends incoming bytes to a shared
 * buffer. A background thread started by the constructor scans that buffer about every 2 ms under
 * the same lock, cuts out at most one complete frame per pass, stamps it with the pass time and
 * raises DataArrived with it. Dispose stops that loop and empties the buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DotNetty.Buffers;
using DotNetty.Transport.Channels;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;

namespace DortaVan.Ecu.Client.Connection.Netty;

public class UdsBmwClientHandler : SimpleChannelInboundHandler<IByteBuffer>, IUdsBmwClientHandler, IDisposable
{
    private static readonly byte[] AllowedMessageMarkers = { 0xFF, 0x01, 0x02 };
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private readonly List<byte> _arrivedMessages = new();
    private long _timestamp;
    private CancellationTokenSource _ecuResponsesFactoryThreadCts = new();
    private readonly Thread _ecuResponsesFactoryThread;
    private readonly object _ecuResponsesFactoryLock = new();

    public UdsBmwClientHandler()
    {
        _ecuResponsesFactoryThread = new Thread(EcuResponsesFactoryLoop);
        _ecuResponsesFactoryThread.Name = nameof(EcuResponsesFactoryLoop);
        _ecuResponsesFactoryThread.Priority = ThreadPriority.AboveNormal;
        _ecuResponsesFactoryThread.IsBackground = true;
        _ecuResponsesFactoryThread.Start();
    }

    public event EventHandler<RawEcuResponse> DataArrived;

    /// <summary>
    /// Runs until cancellation; an exception in one pass is logged and the loop goes on, skipping
    /// the 2 ms sleep that time.
    /// </summary>
    private void EcuResponsesFactoryLoop(object obj)
    {
        while (!_ecuResponsesFactoryThreadCts.IsCancellationRequested)
        {
            _timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

            try
            {
                LookForMessages(_timestamp);
                Thread.Sleep(2);
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{nameof(EcuResponsesFactoryLoop)} error");
            }
        }
    }

    protected override void ChannelRead0(IChannelHandlerContext ctx, IByteBuffer msg)
    {
        var bytes = new byte[msg.ReadableBytes];
        msg.GetBytes(msg.ReaderIndex, bytes);

        lock (_ecuResponsesFactoryLock)
        {
            _arrivedMessages.AddRange(bytes);
        }
    }

    private void LookForMessages(long timestamp)
    {
        lock (_ecuResponsesFactoryLock)
        {
            for (var i = 0; i < _arrivedMessages.Count; i++)
            {
                var messageLength = GetMessageLength(i, _arrivedMessages);

                // GetMessageLength returns int.MaxValue while fewer than 4 bytes follow i, so an
                // incomplete prefix or frame is left for a later pass.
                if (_arrivedMessages.Count - i < messageLength)
                    continue;

                //A message is taken once enough bytes for its length prefix arrived and the byte at index 5 is an ack, data or nack marker.
                if (!AllowedMessageMarkers.Contains(_arrivedMessages[i + 5])) 
                    continue;
                
                var response = new RawEcuResponse(timestamp, _arrivedMessages.Skip(i).Take((int)messageLength).ToArray());
                _arrivedMessages.RemoveRange(i, response.Data.Length);
                EcuFrameLogger.LogResponse(response.Data);
                // Handlers run on the loop thread while the buffer lock is held, so ChannelRead0
                // waits until they return.
                DataArrived?.Invoke(this, response);
                // Stopping after one frame means a buffer holding several frames releases them one
                // per pass.
                break;
            }

            // Above 1024 buffered bytes everything is dropped, including any partial frame.
            if (_arrivedMessages.Count > 1024)
            {
                _arrivedMessages.Clear();
            }
        }
    }

    private static long GetMessageLength(int startIndex, List<byte> bytes)
    {
        // Example: the prefix 00 00 00 05 gives 5 + 2 + 4 = 11 bytes, the same total that
        // EcuRequest frames for a 3-byte command.
        if (bytes.Count < 4 || bytes.Count <= startIndex + 3)
            return int.MaxValue;

        //This also includes 2 extra bytes from end
        return ((long)bytes[startIndex] << 24 | (long)bytes[startIndex + 1] << 16 | (long)bytes[startIndex + 2] << 8 | bytes[startIndex + 3]) + 2 + 4;
    }

    public void Dispose()
    {
        _ecuResponsesFactoryThreadCts.Cancel();
        _arrivedMessages?.Clear();
    }
}
