using System;

namespace UNI_Flash.Utils
{
    /// <summary>
    /// The car's ENET address as the settings hold it: "host", "host:tcpPort" or
    /// "host:tcpPort:udpPort" (gateway 6801 and discovery 6811 when left out).
    /// </summary>
    public class EnetAddress
    {
        public const int DefaultTcpPort = 6801;
        public const int DefaultUdpPort = 6811;

        public string Host { get; set; }
        public int TcpPort { get; set; } = DefaultTcpPort;
        public int UdpPort { get; set; } = DefaultUdpPort;

        /// <summary>Null or blank gives null.</summary>
        public static EnetAddress Parse(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                return null;
            var parts = address.Trim().Split(':');
            if (parts.Length > 3 || parts[0].Length == 0)
                throw new FormatException($"ENET address '{address}' is not host[:tcpPort[:udpPort]]");
            return new EnetAddress
            {
                Host = parts[0],
                TcpPort = parts.Length > 1 ? int.Parse(parts[1]) : DefaultTcpPort,
                UdpPort = parts.Length > 2 ? int.Parse(parts[2]) : DefaultUdpPort,
            };
        }

        public override string ToString() => $"{Host}:{TcpPort}:{UdpPort}";
    }
}
