using System.Net;
using System.Net.Sockets;
using System.Threading;
using DortaVan.Ecu.Client.Connection.Standard;
using Xunit;

namespace DortaVan.Tests.EcuClient
{
    public class StandardTransmitterReaderTests
    {
        [Fact]
        public void A_frame_after_a_stale_partial_one_is_read_from_its_own_header()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using var client = new TcpClient();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            using var car = listener.AcceptTcpClient();
            listener.Stop();
            var data = new ReceiveDataSynchronizer();
            using var cts = new CancellationTokenSource();
            _ = new StandardTransmitterReader(client.GetStream(), data, new ReceiveDataSynchronizer(), cts.Token);

            car.GetStream().Write(new byte[] { 0x00, 0x00 });
            Thread.Sleep(500);
            car.GetStream().Write(new byte[] { 0x00, 0x00, 0x00, 0x02, 0x00, 0x01, 0x12, 0xF4 });

            Assert.True(data.WaitForData(2000));
            Assert.Equal(new byte[] { 0x00, 0x00, 0x00, 0x02, 0x00, 0x01, 0x12, 0xF4 }, data.Dequeue());
            cts.Cancel();
        }
    }
}
