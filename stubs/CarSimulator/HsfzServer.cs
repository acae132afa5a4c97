// Stands in for the car: the ENET gateway on TCP (HSFZ), routing requests to the modules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace CarSimulator
{
    /// <summary>
    /// Every diagnostic frame (control 0x01) is acked with its echo (control 0x02) and then
    /// answered by the addressed module, or by every module for the functional address 0xDF, as
    /// data frames [module] [tester] [reply]. A frame for an address with no module gets a nack.
    /// </summary>
    public class HsfzServer : IDisposable
    {
        private readonly Car _car;
        private readonly UdsDispatcher _dispatcher;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;
        private CancellationTokenSource _stop;

        public HsfzServer(Car car, UdsDispatcher dispatcher)
        {
            _car = car;
            _dispatcher = dispatcher;
        }

        public int Port { get; private set; }
        /// <summary>Answers to alive checks: the tester address each one gave.</summary>
        public List<byte[]> AliveCheckResponses { get; } = new List<byte[]>();
        /// <summary>Every diagnostic request received: target and UDS bytes.</summary>
        public List<(byte Target, byte[] Request)> Requests { get; } = new List<(byte, byte[])>();

        public void Start(IPAddress address, int port)
        {
            _stop = new CancellationTokenSource();
            _listener = new TcpListener(address, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _ = AcceptAsync(_stop.Token);
        }

        /// <summary>Sends the gateway's alive check to every connected tester.</summary>
        public void SendAliveCheck()
        {
            lock (_clients)
                foreach (var client in _clients)
                    Send(client.GetStream(), HsfzFrame.Build(HsfzFrame.AliveCheck, Array.Empty<byte>()));
        }

        private async Task AcceptAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync(token);
                }
                catch (Exception) when (token.IsCancellationRequested)
                {
                    return;
                }
                client.NoDelay = true;
                lock (_clients)
                    _clients.Add(client);
                _ = Task.Run(() => Serve(client, token));
            }
        }

        private void Serve(TcpClient client, CancellationToken token)
        {
            var stream = client.GetStream();
            var header = new byte[HsfzFrame.HeaderSize];
            try
            {
                while (!token.IsCancellationRequested)
                {
                    stream.ReadExactly(header, 0, header.Length);
                    var payload = new byte[HsfzFrame.PayloadLength(header)];
                    stream.ReadExactly(payload, 0, payload.Length);
                    OnFrame(stream, header[5], payload);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is ObjectDisposedException || ex is OverflowException)
            {
            }
            finally
            {
                lock (_clients)
                    _clients.Remove(client);
                client.Dispose();
            }
        }

        protected virtual void OnFrame(Stream stream, byte control, byte[] payload)
        {
            switch (control)
            {
                case HsfzFrame.Data when payload.Length >= 3:
                    OnDiagnosticRequest(stream, payload[0], payload[1], payload.Skip(2).ToArray(), payload);
                    break;
                case HsfzFrame.AliveCheckResponse:
                    lock (AliveCheckResponses)
                        AliveCheckResponses.Add(payload);
                    break;
                default:
                    Send(stream, HsfzFrame.Build(HsfzFrame.Nack, payload.Take(2).ToArray()));
                    break;
            }
        }

        protected virtual void OnDiagnosticRequest(Stream stream, byte tester, byte target, byte[] request, byte[] payload)
        {
            lock (Requests)
                Requests.Add((target, request));
            var modules = target == Car.Functional ? _car.Modules.Values.ToList()
                : _car.Modules.TryGetValue(target, out var module) ? new List<EcuModule> { module } : null;
            if (modules == null)
            {
                Send(stream, HsfzFrame.Build(HsfzFrame.Nack, payload));
                return;
            }
            Send(stream, HsfzFrame.Build(HsfzFrame.Ack, payload));
            foreach (var m in modules)
            {
                var response = _dispatcher.Handle(m, request);
                if (response != null)
                    Send(stream, HsfzFrame.Build(HsfzFrame.Data, m.Address, tester, response));
            }
        }

        protected static void Send(Stream stream, byte[] frame)
        {
            try
            {
                lock (stream)
                    stream.Write(frame, 0, frame.Length);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            _stop?.Cancel();
            _listener?.Stop();
            lock (_clients)
            {
                foreach (var client in _clients)
                    client.Dispose();
                _clients.Clear();
            }
        }
    }
}
