/*
 * Hands received telegrams from the reader callback to the waiting transmitter through a capped
 * queue and an auto-reset event. The producer calls Enqueue, which copies the frame and signals.
 * The consumer checks the count with ResetEventOnEmptyQueue, waits with WaitForData only when
 * nothing is queued, then calls Dequeue. Queue and event change together under Lock so that a
 * signal for a queued frame is not cleared.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DortaVan.Ecu.Client.Connection.Netty;

namespace DortaVan.Ecu.Client.Connection.Standard
{
    public class ReceiveDataSynchronizer : IDisposable
    {
        private readonly AutoResetEvent _event = new AutoResetEvent(false);
        private readonly Queue<byte[]> _queue = new Queue<byte[]>();

        public readonly object Lock = new object();

        public void Dispose()
        {
            _event.Reset();
            _queue.Clear();
        }

        public void ClearWithEventSetQueue()
        {
            lock (Lock)
            {
                _event.Reset();
                _queue.Clear();
            }
        }

        /// <summary>
        /// Clears the event only when the queue is empty, inside the lock, so a frame enqueued
        /// meanwhile keeps its signal; returns the count it saw.
        /// </summary>
        public int ResetEventOnEmptyQueue()
        {
            int count = 0;
            lock (Lock)
            {
                count = _queue.Count;
                if (count == 0)
                {
                    _event.Reset();
                }
            }
            return count;
        }

        public byte[] Dequeue()
        {
            byte[] bytes = null;
            lock (Lock)
            {
                if (_queue.Count > 0)
                {
                    bytes = _queue.Dequeue();
                }
            }
            return bytes;
        }

        /// <summary>
        /// The auto-reset event clears itself when it releases a waiter; false means the timeout in
        /// milliseconds passed with no signal.
        /// </summary>
        public bool WaitForData(int timeout)
        {
            return _event.WaitOne(timeout, false);

        }

        public void Enqueue(byte[] diagBuffer, long telLen, int tcpDiagRecLen)
        {
            lock (Lock)
            {
                // With the check made before adding, the queue holds at most 257 telegrams.
                if (_queue.Count > 256)
                {
                    _queue.Dequeue();  //Drop the oldest telegram silently if the buffer becomes full
                }
                // The copy is sized to the declared telegram length; the reader calls this only
                // when the filled count equals that length, so every byte is copied.
                var dataCopy = new byte[telLen];
                Array.Copy(diagBuffer, dataCopy, tcpDiagRecLen);
                EcuFrameLogger.LogResponse(dataCopy);
                _queue.Enqueue(dataCopy);
                _event.Set();
            }
        }

    }
}
