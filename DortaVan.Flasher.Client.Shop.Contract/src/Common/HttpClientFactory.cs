using System;
using System.Net.Http;

namespace DortaVan.Flasher.Client.Common
{
    public class HttpClientFactory : IHttpClientFactory
    {
        // One handler for all clients, so disposing a client does not drop its pooled connections.
        private static readonly HttpMessageHandler Handler = new SocketsHttpHandler();

        /// <summary>
        /// Callers send relative paths, so the base address gets a trailing '/' to keep any path the url has.
        /// </summary>
        public HttpClient CreateBackendClient(string url, TimeSpan timeout)
        {
            return new HttpClient(Handler, false)
            {
                BaseAddress = new Uri(url.EndsWith("/") ? url : url + "/"),
                Timeout = timeout
            };
        }
    }
}
