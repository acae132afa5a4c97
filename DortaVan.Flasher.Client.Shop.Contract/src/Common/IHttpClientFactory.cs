using System;
using System.Net.Http;

namespace DortaVan.Flasher.Client.Common
{
    /// <summary>
    /// Builds HttpClients bound to a service base url; the caller disposes each client.
    /// </summary>
    public interface IHttpClientFactory
    {
        HttpClient CreateBackendClient(string url, TimeSpan timeout);
    }
}
