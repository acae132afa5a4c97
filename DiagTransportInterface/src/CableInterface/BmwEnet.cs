using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using NLog;

namespace CableInterface
{
    /// <summary>
    /// The ENET cable: HSFZ frames over TCP to the car's gateway. A frame is a big-endian uint32
    /// length (bytes after byte 5), 0x00, a control byte, then source, target and the UDS bytes.
    /// The gateway acks every diagnostic frame (control 0x02, echo of the request from byte 6,
    /// 0xFF = nack) and sends the module's answer as its own data frame (control 0x01).
    /// </summary>
    public class BmwEnet : CableInterfaceBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private const byte ControlData = 0x01;
        private const byte ControlAck = 0x02;
        private const byte ControlNack = 0xFF;
        private const byte ControlAliveCheck = 0x12;
        private const byte ControlAliveCheckResponse = 0x13;
        private const int HeaderSize = 6;
        private const int ConnectTimeout = 3000;
        private const int AckTimeout = 1000;

        private readonly string _host;
        private readonly int _port;
        private readonly bool _ignoreLogs;
        private readonly object _writeLock = new object();
        private readonly BlockingCollection<byte[]> _acks = new BlockingCollection<byte[]>();
        private readonly BlockingCollection<byte[]> _telegrams = new BlockingCollection<byte[]>();
        private TcpClient _client;
        private NetworkStream _stream;
        private volatile bool _alive;
        private byte _testerId = 0xF4;
        private string _mode = "ENET";

        public BmwEnet(string host, int port, bool ignoreLogs)
        {
            if (string.IsNullOrEmpty(host))
                throw new ArgumentException("ENET host missing", nameof(host));
            _host = host;
            _port = port;
            _ignoreLogs = ignoreLogs;
        }

        public override string InterfaceMode => _mode;
        public override string InterfaceName => "ENET";
        public override int InterfaceMaxFrameSize => 4096;
        public override int InterfaceResetTimeout => ConnectTimeout;
        public override int InterfaceReadTimeout => 0;

        public bool Connect()
        {
            Close();
            var client = new TcpClient { NoDelay = true };
            try
            {
                if (!client.ConnectAsync(_host, _port).Wait(ConnectTimeout))
                {
                    Logger.Error("ENET connect to {0}:{1} timed out", _host, _port);
                    client.Dispose();
                    return false;
                }
            }
            catch (AggregateException ex)
            {
                Logger.Error("ENET connect to {0}:{1} failed: {2}", _host, _port, ex.InnerException?.Message);
                client.Dispose();
                return false;
            }

            _client = client;
            _stream = client.GetStream();
            _alive = true;
            var stream = _stream;
            new Thread(() => ReadFrames(stream)) { IsBackground = true, Name = "BmwEnet reader" }.Start();
            if (!_ignoreLogs)
                Logger.Info("ENET connected to {0}:{1}", _host, _port);
            return true;
        }

        public override bool Initialize(string mode, int baudRate)
        {
            _mode = mode;
            return _alive;
        }

        public override bool Initialize(string mode, int baudRate, int wordLength, SerialParity parity, out bool hasAdapterEcho)
        {
            hasAdapterEcho = false;
            Logger.Error("ENET has no serial line ({0})", mode);
            return false;
        }

        public override bool SetBaudrate(int baudRate)
        {
            return false;
        }

        public override bool FlushBuffers()
        {
            while (_acks.TryTake(out _)) { }
            while (_telegrams.TryTake(out _)) { }
            return true;
        }

        public override bool CableConnectedAndAlive() => _alive;

        public override bool CableReset() => Connect();

        public override bool InterfaceSendData(byte[] data, int length, uint sendId, uint filter, int timeout)
        {
            if (!_alive)
                return false;
            // Answers still queued belong to an earlier request.
            FlushBuffers();
            _testerId = (byte)sendId;
            var frame = BuildFrame(ControlData, (byte)sendId, (byte)filter, data, length);
            if (!Write(frame))
                return false;

            if (!_acks.TryTake(out var ack, Math.Min(timeout, AckTimeout)))
            {
                Logger.Error("ENET: no ack from gateway for module {0:X02}", filter);
                return false;
            }
            if (ack[5] == ControlNack)
            {
                Logger.Error("ENET: gateway refused the frame for module {0:X02}", filter);
                return false;
            }
            // The ack repeats the request from byte 6 on, possibly cut short.
            if (ack.Length > frame.Length || !ack.Skip(HeaderSize).SequenceEqual(frame.Skip(HeaderSize).Take(ack.Length - HeaderSize)))
            {
                Logger.Error("ENET: ack does not match the request for module {0:X02}", filter);
                return false;
            }
            return true;
        }

        public override bool InterfaceSendData(byte[] data, int length, bool setDtr, double dtrTime, int timeout)
        {
            Logger.Error("ENET has no serial line");
            return false;
        }

        public override bool InterfaceReceiveData(out byte[] data, ref uint testerId, ref uint moduleId, int timeout, int timeoutTelEnd)
        {
            if (!_telegrams.TryTake(out var frame, _alive ? timeout : 0))
            {
                data = Array.Empty<byte>();
                return false;
            }
            moduleId = frame[6];
            testerId = frame[7];
            data = frame.Skip(8).ToArray();
            return true;
        }

        public override bool InterfaceReceiveData(byte[] data, int offset, int length, ref uint testerId, ref uint moduleId, int timeout, int timeoutTelEnd)
        {
            Logger.Error("ENET has no serial line");
            return false;
        }

        public override int CableEchoTimeoutExtend(int baseTimeout, int length) => baseTimeout;

        private static byte[] BuildFrame(byte control, byte source, byte target, byte[] data, int length)
        {
            var frame = new byte[HeaderSize + 2 + length];
            var size = length + 2;
            frame[0] = (byte)(size >> 24);
            frame[1] = (byte)(size >> 16);
            frame[2] = (byte)(size >> 8);
            frame[3] = (byte)size;
            frame[5] = control;
            frame[6] = source;
            frame[7] = target;
            Array.Copy(data, 0, frame, 8, length);
            return frame;
        }

        private bool Write(byte[] frame)
        {
            var stream = _stream;
            if (stream == null)
                return false;
            try
            {
                lock (_writeLock)
                    stream.Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                Logger.Error("ENET send failed: {0}", ex.Message);
                _alive = false;
                return false;
            }
        }

        private void ReadFrames(NetworkStream stream)
        {
            var header = new byte[HeaderSize];
            try
            {
                while (true)
                {
                    stream.ReadExactly(header, 0, HeaderSize);
                    var size = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    if (size < 0 || size > 0x100000)
                        throw new IOException($"invalid HSFZ length {size}");
                    var frame = new byte[HeaderSize + size];
                    Array.Copy(header, frame, HeaderSize);
                    stream.ReadExactly(frame, HeaderSize, size);

                    switch (frame[5])
                    {
                        case ControlData when size >= 3:
                            _telegrams.Add(frame);
                            break;
                        case ControlAck:
                        case ControlNack:
                            _acks.Add(frame);
                            break;
                        case ControlAliveCheck:
                            Write(BuildFrame(ControlAliveCheckResponse, 0x00, _testerId, Array.Empty<byte>(), 0));
                            break;
                        default:
                            Logger.Trace("ENET: frame with control {0:X02} ignored", frame[5]);
                            break;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is ObjectDisposedException)
            {
                if (stream == _stream)
                {
                    _alive = false;
                    if (!_ignoreLogs)
                        Logger.Info("ENET connection closed: {0}", ex.Message);
                }
            }
        }

        private void Close()
        {
            _alive = false;
            _stream?.Dispose();
            _client?.Dispose();
            _stream = null;
            _client = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
        }
    }
}
