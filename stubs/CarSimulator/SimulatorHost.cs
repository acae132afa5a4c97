// Stands in for the car: starts and stops the gateway (TCP) and discovery (UDP) on loopback.
using System;
using System.Net;

namespace CarSimulator
{
    public class SimulatorHost : IDisposable
    {
        public SimulatorHost(Car car = null, UdsDispatcher dispatcher = null)
        {
            Car = car ?? Car.Create();
            Dispatcher = dispatcher ?? new UdsDispatcher();
        }

        public Car Car { get; }
        public UdsDispatcher Dispatcher { get; }
        public HsfzServer Gateway { get; private set; }
        public DiscoveryResponder Discovery { get; private set; }
        public int TcpPort => Gateway.Port;
        public int UdpPort => Discovery.Port;

        /// <summary>Listens on 127.0.0.1; port 0 takes a free port (see TcpPort / UdpPort).</summary>
        public SimulatorHost Start(int tcpPort = 6801, int udpPort = 6811)
        {
            Gateway = new HsfzServer(Car, Dispatcher);
            Gateway.Start(IPAddress.Loopback, tcpPort);
            Discovery = new DiscoveryResponder(Car);
            Discovery.Start(IPAddress.Loopback, udpPort);
            return this;
        }

        public void Stop()
        {
            Gateway?.Dispose();
            Discovery?.Dispose();
        }

        public void Dispose() => Stop();
    }
}
