// Stands in for the car: the HSFZ frame of the ENET gateway (TCP 6801).
using System;

namespace CarSimulator
{
    /// <summary>
    /// [length: uint32 big-endian, bytes after byte 5] 00 [control] [source] [target] [UDS bytes].
    /// </summary>
    public static class HsfzFrame
    {
        public const byte Data = 0x01;
        public const byte Ack = 0x02;
        public const byte AliveCheck = 0x12;
        public const byte AliveCheckResponse = 0x13;
        public const byte Nack = 0xFF;
        public const int HeaderSize = 6;

        public static byte[] Build(byte control, byte[] payload)
        {
            var frame = new byte[HeaderSize + payload.Length];
            frame[0] = (byte)(payload.Length >> 24);
            frame[1] = (byte)(payload.Length >> 16);
            frame[2] = (byte)(payload.Length >> 8);
            frame[3] = (byte)payload.Length;
            frame[5] = control;
            payload.CopyTo(frame, HeaderSize);
            return frame;
        }

        public static byte[] Build(byte control, byte source, byte target, byte[] uds)
        {
            var payload = new byte[2 + uds.Length];
            payload[0] = source;
            payload[1] = target;
            uds.CopyTo(payload, 2);
            return Build(control, payload);
        }

        public static int PayloadLength(byte[] header) => (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
    }
}
