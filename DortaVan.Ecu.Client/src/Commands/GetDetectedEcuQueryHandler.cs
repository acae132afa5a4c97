/*
 * Finds an ECU on the local network by sending a fixed UDP identification datagram and taking the
 * first matching reply. Handle builds the destinations, which are either one explicit target or
 * computed broadcast addresses, and arms one asynchronous receive on a shared socket before
 * sending. It then sends to each destination in turn until a reply has been collected. The receive
 * callback and the sender share a ConcurrentBag and a SemaphoreSlim through ReceiveState: the
 * callback adds the parsed reply and releases the semaphore, which Handle awaits with a timeout.
 */
using MediatR;
using DortaVan.Ecu.Common.Extensions;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetDetectedEcuQueryHandler : IRequestHandler<GetDetectedEcuQuery, GetDetectedEcuQueryResult>
    {
        /// <summary>
        /// Milliseconds Handle waits for a reply after the send loop, on top of up to 150 ms spent
        /// per destination.
        /// </summary>
        private const int DetectionTimeout = 1250;
        /// <summary>
        /// UDP destination port given to computed broadcast addresses; an explicit Target keeps its
        /// own port.
        /// </summary>
        private const int OutboundPort = 6811;
        /// <summary>
        /// Port put into the returned endpoint in place of the reply's source port.
        /// </summary>
        private const int TcpPort = 6801;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Payload sent unchanged to every destination; at 6 bytes, an echo of it fails the 44-byte
        /// length check in the receive callback.
        /// </summary>
        private static readonly byte[] UdpIdentReq = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x11 };

        public async Task<GetDetectedEcuQueryResult> Handle(GetDetectedEcuQuery request, CancellationToken cancellationToken)
        {
            // An explicit Target skips interface discovery and is the only destination; otherwise
            // each computed broadcast address is paired with OutboundPort and labelled with its
            // interface name or fallback name.
            IEnumerable<(string, IPEndPoint)> broadcastAddresses = request.Target != null
                ? new[] { ("Target", request.Target) }
                : GetBroadcastAddresses().Select(x => (x.Item1, new IPEndPoint(x.Item2, OutboundPort)));
            using (var udpSocket = CreateUdpSocket())
            using (var semaphore = new SemaphoreSlim(0))
            {
                ConcurrentBag<GetDetectedEcuQueryResult> results = new ConcurrentBag<GetDetectedEcuQueryResult>();

                // The callback re-arms itself after each rejected datagram and stops after the
                // first valid reply.
                StartListening(udpSocket, semaphore, cancellationToken, results);

                foreach ((string source, IPEndPoint address) in broadcastAddresses)
                {
                    // Stops at the first destination after which a reply is present, so later
                    // fallback addresses are not sent to once an ECU has answered.
                    if (await SendBroadcastAsync(udpSocket, results, source, address))
                    {
                        break;
                    }
                }

                // Returns at once if the reply already arrived during the send loop, otherwise
                // after a release or 1250 ms; a canceled token makes this await throw instead of
                // returning.
                await semaphore.WaitAsync(TimeSpan.FromMilliseconds(DetectionTimeout), cancellationToken);

                // At most one result is added per call because listening ends after a valid reply;
                // an empty bag means nothing answered in time.
                if (results.TryTake(out var result))
                {
                    return result;
                }

                return new GetDetectedEcuQueryResult(false);
            }
        }

        /// <summary>
        /// Sends to one destination and polls the shared bag every 10 ms for up to 150 ms; returns
        /// true once any result exists, false on timeout or on a send error, which is logged so the
        /// caller goes on to the next destination.
        /// </summary>
        private static async Task<bool> SendBroadcastAsync(UdpSocket udpSocket,
            ConcurrentBag<GetDetectedEcuQueryResult> results, string source, IPEndPoint remoteEp)
        {
            try
            {
                Logger.Info("Sending identification request to {Source} {Address}", source, remoteEp);
                udpSocket.SendTo(UdpIdentReq, remoteEp);

                Stopwatch sw = Stopwatch.StartNew();
                // wait up to 150ms for a response before trying the next target
                while (sw.ElapsedMilliseconds < 150 && !results.TryPeek(out _))
                {
                    await Task.Delay(10);
                }

                return results.TryPeek(out _);
            }
            catch (Exception e)
            {
                Logger.Error(e, "SendBroadcastAsync error for {Source} {Address}", source, remoteEp);
                return false;
            }
        }

        private static UdpSocket CreateUdpSocket()
        {
            // Use interNetwork as AddressFamily hardcoded deliberately and NOT InterNetworkV6
            // For whatever reason, the BMW client isn't listening on the interNetworkV6 stack and the udp traffic will NOT be received.
            var udpSocket = new UdpSocket
            {
                EnableBroadcast = true,
                DontFragment = true
            };
            // Port 0 lets the OS pick a free local port, and replies to the sent datagrams arrive
            // there on any local address.
            IPEndPoint receivingEndPoint = new IPEndPoint(IPAddress.Any, 0);
            udpSocket.Bind(receivingEndPoint);
            return udpSocket;
        }

        /// <summary>
        /// Builds destinations in priority order: subnet broadcasts of IPv4 addresses on up,
        /// non-loopback interfaces (Ethernet first, then by name), then the link-local fallback
        /// when any IPv6 address exists, then the global broadcast last. usableInterfaces is a lazy
        /// query, so the loop and Any each enumerate the interfaces again.
        /// </summary>
        private IEnumerable<(string, IPAddress)> GetBroadcastAddresses()
        {
            var usableInterfaces = NetworkInterface.GetAllNetworkInterfaces()
                // filter interfaces
                .Where(x => x.OperationalStatus == OperationalStatus.Up)
                .Where(x => x.Name != "lo" && x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                // prefer ethernet over other interface types
                .OrderBy(x => x.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? 1 : 100)
                .ThenBy(x => x.Name)
                //enumerate the addresses for the interface
                .SelectMany(x => GetUnicasts(x).Select(ua => (netInterface: x, ua, family: ua.Address.AddressFamily)))
                .Where(x => x.family.In(AddressFamily.InterNetwork, AddressFamily.InterNetworkV6));

            List<(string Source, IPAddress Address)> broadCastAddresses =
                new List<(string Source, IPAddress Address)>();

            foreach ((NetworkInterface netInterface, UnicastIPAddressInformation ua, _) in usableInterfaces.Where(x =>
                x.family == AddressFamily.InterNetwork))
            {
                IPAddress broadcast = CalculateBroadcastAddress(ua);
                broadCastAddresses.Add((Source: netInterface.Name, Address: broadcast));
            }

            // Add a fallback network which ignores the subnet mask
            // This is useful when there exists multiple nics and one of them contributes an ipv6 address
            // which by accident could become the first element in the collection. This won't happen often,
            // because we use the order by clause above to prefer ethernet nics over other types which are
            // more likely to have a ipv6 address assigned such as wlan or tun nics.
            if (usableInterfaces.Any(x => x.family == AddressFamily.InterNetworkV6))
            {
                broadCastAddresses.Add((Source: "ETH-Broadcast-Fallback", Address: IPAddress.Parse("169.254.255.255")));
            }

            // Add a global broadcast address as last fallback if all others fail
            broadCastAddresses.Add((Source: "Global-Fallback", Address: IPAddress.Parse("255.255.255.255")));

            // Removes addresses with the same text form, e.g. two interfaces on the same subnet
            // give the same broadcast address.
            return broadCastAddresses.DistinctBy(x => x.Address.ToString());
        }

        private static IPAddress CalculateBroadcastAddress(UnicastIPAddressInformation address)
        {
            byte[] addr = address.Address.GetAddressBytes();
            byte[] mask = address.IPv4Mask.GetAddressBytes();

            for (var i = 0; i < addr.Length; i++)
            {
                addr[i] |= (byte) ~mask[i];
            }

            return new IPAddress(addr);
        }

        private IEnumerable<UnicastIPAddressInformation> GetUnicasts(NetworkInterface networkInterface)
        {
            // Null IP properties or a null address collection yield an empty list instead of an
            // exception.
            return networkInterface.GetIPProperties()?.UnicastAddresses?.ToList() ?? new List<UnicastIPAddressInformation>();
        }

        private void LogAvailableInterfaces()
        {
            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                IPInterfaceProperties ipProps = netInterface.GetIPProperties();

                foreach (UnicastIPAddressInformation unicastIPAddress in GetUnicasts(netInterface))
                {
                    Logger.Info(
                        "Detected {Name} {InterfaceType} with address {Address} {Family} with operational status {Status}",
                        netInterface.Name, netInterface.NetworkInterfaceType, unicastIPAddress.Address?.ToString(),
                        unicastIPAddress.Address?.AddressFamily, netInterface.OperationalStatus);
                }
            }
        }

        /// <summary>
        /// Reads fixed-position text fields from the reply: 2 characters at offset 13 as the
        /// diagnostic address, 12 at offset 21 as the MAC, 17 at offset 39 as the VIN; the endpoint
        /// keeps the sender's IP but uses TcpPort.
        /// </summary>
        private GetDetectedEcuQueryResult CreateResult(byte[] receivedData, EndPoint tempRemoteEp)
        {
            string diagAddr = Encoding.UTF7.GetString(receivedData, 13, 2);
            string mac = Encoding.UTF7.GetString(receivedData, 21, 12);
            string vin = Encoding.UTF7.GetString(receivedData, 39, 17);

            IPEndPoint originEndPoint = new IPEndPoint(((IPEndPoint) tempRemoteEp).Address, TcpPort);

            GetDetectedEcuQueryResult result = new GetDetectedEcuQueryResult(true)
            {
                DiagAddr = diagAddr,
                MAC = mac,
                VIN = vin,
                IpEndpoint = originEndPoint
            };

            return result;
        }

        /// <summary>
        /// One ReceiveState is reused by every receive of this call, so each datagram is written
        /// into the same 256-byte buffer.
        /// </summary>
        private void StartListening(UdpSocket udpSocket, SemaphoreSlim semaphore,
            CancellationToken cancellationToken, ConcurrentBag<GetDetectedEcuQueryResult> results)
        {
            ReceiveState state = new ReceiveState
            {
                Buffer = new byte[256],
                Results = results,
                Semaphore = semaphore,
                UdpSocket = udpSocket,
                CancellationToken = cancellationToken
            };
            StartListening(state);
        }

        private void StartListening(ReceiveState state)
        {
            EndPoint tempRemoteEP = new IPEndPoint(IPAddress.Any, 0);
            // The callback runs on another thread with the state; tempRemoteEP is passed only to
            // satisfy the call, and the sender is read again in EndReceiveFrom.
            state.UdpSocket.BeginReceiveFrom(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, ref tempRemoteEP,
                UdpMessageReceivedHandler, state);
        }

        private void UdpMessageReceivedHandler(IAsyncResult ar)
        {
            var state = (ReceiveState) ar.AsyncState;
            try
            {
                EndPoint tempRemoteEp = new IPEndPoint(IPAddress.Any, 0);

                // The socket may already have been disposed when the detection finished;
                // in that case don't call EndReceiveFrom.
                if (state.UdpSocket.Disposed)
                {
                    return;
                }

                // The datagram is now in state.Buffer and tempRemoteEp holds its sender.
                int recLen = state.UdpSocket.EndReceiveFrom(ar, ref tempRemoteEp);

                // for some reason we receive the identification request as well, we need to filter this out
                bool isValidResponse = recLen >= 44;
                // A datagram is accepted only when it holds at least 44 bytes and bytes 6 to 14
                // read "DIAGADR10".
                bool isValidResponse2 = Encoding.UTF7
                    .GetString(state.Buffer.Skip(6).Take(9).ToArray()).Equals("DIAGADR10");
                if (isValidResponse && isValidResponse2)
                {
                    HandleValidResponseData(state, tempRemoteEp, recLen);
                }
                else
                {
                    // Don't recursively call the function if canceled or disposed.
                    if (!state.CancellationToken.IsCancellationRequested && !state.UdpSocket.Disposed)
                    {
                        // Re-arming only for rejected data keeps listening until a valid reply,
                        // cancellation or disposal.
                        StartListening(state);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends listening, since no new receive is armed on this path.
                Logger.Error(ex, "Error on handling udp identification response");
            }
        }

        private void HandleValidResponseData(ReceiveState state, EndPoint tempRemoteEp, int recLen)
        {
            // Copies only the received bytes out of the shared buffer before parsing.
            byte[] receivedData = state.Buffer.Take(recLen).ToArray();
            GetDetectedEcuQueryResult res = CreateResult(receivedData, tempRemoteEp);
            state.Results.Add(res);
            // Wakes the WaitAsync in Handle; this runs once, as listening stops after the accepted
            // reply.
            state.Semaphore.Release();
        }

        /// <summary>
        /// UDP socket that tracks whether it has been disposed, so that a pending receive callback
        /// can detect the disposal and stop. The Disposed flag is set before the socket is disposed.
        /// </summary>
        private class UdpSocket : Socket
        {
            /// <summary>
            /// Read by the receive callback on another thread to decide whether EndReceiveFrom may
            /// still be called.
            /// </summary>
            public bool Disposed { get; private set; }

            public UdpSocket() : base(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
            {
                EnableBroadcast = true;
            }

            protected override void Dispose(bool disposing)
            {
                Disposed = true;
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Context handed as async state to every BeginReceiveFrom of one Handle call.
        /// </summary>
        private class ReceiveState
        {
            public byte[] Buffer { get; set; }
            public SemaphoreSlim Semaphore { get; set; }
            public ConcurrentBag<GetDetectedEcuQueryResult> Results { get; set; }
            public UdpSocket UdpSocket { get; set; }
            public CancellationToken CancellationToken { get; set; }
        }
    }
}
