/*
 * Sends one request at a time over the stream and waits for its confirmation and, if asked, its
 * data reply. A StandardTransmitterReader sorts incoming telegrams into two synchronizers, one for
 * ack/nack frames and one for data frames. Send works synchronously and only wraps its result in a
 * completed task, so the caller's thread blocks through the waits. A negative confirmation
 * triggers one resend, and each outcome becomes an EcuResponse rather than an exception.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Client.Connection.Netty;

namespace DortaVan.Ecu.Client.Connection.Standard
{
    public class StandardTransmitter : IDisposable
    {
        /// <summary>
        /// A single shared instance returned when a wait times out; callers compare against it by
        /// reference, so a received one-byte frame of 0xFF is not mistaken for it.
        /// </summary>
        private static readonly byte[] TelegramQueueEmptyMark = { 0xFF };

        private readonly NetworkStream _stream;
        private readonly CancellationTokenSource _cts;
        private readonly ReceiveDataSynchronizer _dataLocks;
        private readonly ReceiveDataSynchronizer _ackNackLocks;
        private readonly StandardTransmitterReader _reader;

        public StandardTransmitter(NetworkStream stream)
        {
            _stream = stream;
            _cts = new CancellationTokenSource();

            _dataLocks = new ReceiveDataSynchronizer();
            _ackNackLocks = new ReceiveDataSynchronizer();

            // The reader starts reading in its constructor, so both synchronizers must exist
            // first.
            _reader = new StandardTransmitterReader(_stream, _dataLocks, _ackNackLocks, _cts.Token);
        }

        public Task<EcuResponse> Send(EcuRequest request)
        {
            var ackNack = WriteAndReceiveAck(request);
            // Without a valid ack the request counts as unconfirmed and no data is awaited.
            if (!ackNack.IsAck)
            {
                return Task.FromResult(EcuResponse.InvalidSendConfirmationReceived(ackNack.Data));
            }

            if (!request.DataRequested)
            {
                return Task.FromResult(EcuResponse.SendConfirmationReceived(ackNack.Data));
            }

            var data = ReceiveData(request);
            // Null means the 600 ms data window ran out.
            if (data == null || !data.IsValidFrame())
            {
                return Task.FromResult(EcuResponse.InvalidDataReceived(data?.Data));
            }

            var content = data.GetContent(request.DiagCmd);

            return Task.FromResult(EcuResponse.DataReceived(data.Data, content));
        }

        private RawEcuResponse WriteAndReceiveAck(EcuRequest request)
        {
            // Stale ack/nack and data frames from earlier requests (e.g. replies to tester present)
            // are dropped before writing.
            _ackNackLocks.ClearWithEventSetQueue();
            _dataLocks.ClearWithEventSetQueue();

            // At most two writes: a nack leads to a resend, while no reply or a confirmation that
            // does not match the frame sent ends the loop with an empty response.
            for (int i = 0; i < 2; i++)
            {
                var sendData = Write(request);
                var ackData = ReceiveAck();
                if (ackData == null || ackData.Length == 0)
                {
                    break;
                }

                var ackPdu = GetRawResponse(ackData);

                if (ackPdu.IsNack)
                {
                    continue;
                }

                if (!ackPdu.IsValidAck(sendData))
                {
                    break;
                }

                return ackPdu;
            }

            return GetRawResponse(new byte[] { });
        }

        private byte[] Write(EcuRequest request)
        {
            var frame = request.GetSendData();

            EcuFrameLogger.LogRequest(frame);

            // The reader answers keep-alives on the same stream, under the same lock.
            lock (_stream)
            {
                _stream.Write(frame, 0, frame.Length);
            }

            return frame;
        }

        private byte[] ReceiveAck()
        {
            var sw = Stopwatch.StartNew();
            do
            {
                // Each wait lasts up to 400 ms, and the loop runs again while 400 ms have not
                // passed overall. Frames under 6 bytes, the timeout mark among them, are skipped,
                // and so are frames whose type byte is neither 0x02 nor 0xFF.
                var data = ReceiveTelegram(400, _ackNackLocks);
                if (data == null && data != TelegramQueueEmptyMark)
                {
                    return null;
                }

                if (data.Length < 6)
                {
                    continue;
                }

                if (data[5] != 0x02 && data[5] != 0xFF)
                {
                    continue;
                }

                return data;
            } while (sw.ElapsedMilliseconds <= 400);

            return null;
        }

        private RawEcuResponse ReceiveData(EcuRequest request)
        {
            var sw = Stopwatch.StartNew();
            for (int i = 0; i < 2; i++)
            {
                // Up to two telegrams are tried within 600 ms. A short frame that is not the
                // timeout mark ends the search with an empty response. A frame shorter than the
                // request's DataMinimumSize is skipped for the next one.
                var response = ReceiveTelegram(600, _dataLocks);
                if ((response == null || response.Length < 4) && response != TelegramQueueEmptyMark)
                {
                    break;
                }

                if (sw.ElapsedMilliseconds > 600)
                {
                    return null;
                }

                if (response.Length < request.DataMinimumSize)
                {
                    continue;
                }

                return GetRawResponse(response);
            }

            return GetRawResponse(Array.Empty<byte>());
        }

        private byte[] ReceiveTelegram(int timeout, ReceiveDataSynchronizer locks)
        {
            // A queued telegram is taken without waiting; only an empty queue leads to a wait, and
            // a timeout yields the shared mark.
            if (locks.ResetEventOnEmptyQueue() == 0 && !locks.WaitForData(timeout))
            {
                return TelegramQueueEmptyMark;
            }

            return locks.Dequeue();
        }

        private RawEcuResponse GetRawResponse(byte[] data)
        {
            // Stamps the response with the current Unix time in milliseconds.
            return new RawEcuResponse(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), data);
        }

        public void Dispose()
        {
            // Cancelling the token makes the reader stop re-arming reads on its next callback.
            _dataLocks.Dispose();
            _ackNackLocks.Dispose();
            _cts.Cancel();
        }
    }
}
