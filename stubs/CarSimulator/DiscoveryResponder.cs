// Stands in for the car: the ENET gateway's answer to vehicle discovery (UDP 6811).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CarSimulator
{
    /// <summary>
    /// Answers the request 00 00 00 00 00 11 with the vehicle ident:
    /// 00 00 00 32 00 11 "DIAGADR10" "BMWMAC" [12 hex MAC] "BMWVIN" [17 VIN].
    /// </summary>
    public class DiscoveryResponder : IDisposable
    {
        private static readonly byte[] Request = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x11 };
        private readonly Car _car;
        private UdpClient _udp;

        public DiscoveryResponder(Car car) => _car = car;

        public int Port { get; private set; }

        public void Start(IPAddress address, int port)
        {
            _udp = new UdpClient(new IPEndPoint(address, port));
            Port = ((IPEndPoint)_udp.Client.LocalEndPoint).Port;
            _ = ListenAsync(_udp);
        }

        public byte[] VehicleIdent()
        {
            return HsfzFrame.Build(0x11, Encoding.ASCII.GetBytes($"DIAGADR10BMWMAC{_car.Mac}BMWVIN{_car.Vin}"));
        }

        private async Task ListenAsync(UdpClient udp)
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await udp.ReceiveAsync();
                }
                catch (Exception ex) when (ex is ObjectDisposedException || ex is SocketException)
                {
                    return;
                }
                if (received.Buffer.AsSpan().SequenceEqual(Request))
                    await udp.SendAsync(VehicleIdent(), received.RemoteEndPoint);
            }
        }

        public void Dispose() => _udp?.Dispose();
    }
}
