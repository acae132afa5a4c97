/*
 * Writes request and response frames to an NLog logger as space-separated uppercase hex, for
 * example 22 F1 90, stamped with Unix milliseconds. Nothing is formatted or logged while the
 * shared Enabled switch is off, which is its default.
 */
using NLog;
using System;
using System.Linq;

namespace DortaVan.Ecu.Client.Connection.Netty
{
    public static class EcuFrameLogger
    {
        public static bool Enabled { get; set; } = false;
        private static readonly ILogger Logger = LogManager.GetLogger("EcuFrameLogger");

        public static void LogRequest(byte[] frame)
        {
            if (Enabled)
            {
                // The doubled braces leave a literal {Data} placeholder that NLog fills from the
                // joined hex string.
                Logger.Info($@"[ECU] [{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}] RQ: [{{Data}}]",
                    string.Join(" ", frame.Select(x => $"{x:X2}")));
            }
        }

        public static void LogResponse(byte[] frame)
        {
            if (Enabled)
            {
                Logger.Info($@"[ECU] [{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}] RS: [{{Data}}]",
                    string.Join(" ", frame.Select(x => $"{x:X2}")));
            }
        }
    }
}
