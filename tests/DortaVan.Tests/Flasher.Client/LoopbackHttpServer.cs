using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace DortaVan.Tests.Flasher.Client
{
    /// <summary>HTTP server on 127.0.0.1 that records each request and answers from the given function.</summary>
    internal sealed class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<string, (int Status, string Body)> _reply;

        public LoopbackHttpServer(Func<string, (int Status, string Body)> reply)
        {
            _reply = reply;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Root);
            _listener.Start();
            _ = Task.Run(ServeAsync);
        }

        public string Root { get; }

        public List<(string Method, string PathAndQuery, string Body)> Requests { get; } = new();

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                var pathAndQuery = context.Request.Url.PathAndQuery;
                lock (Requests) Requests.Add((context.Request.HttpMethod, pathAndQuery, body));
                var (status, text) = _reply(pathAndQuery);
                var bytes = Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
