using DortaVan.Flasher.Client.Common;

namespace DortaVan.Flasher.Client.Backend
{
    public class BackendClientFactory : IBackendClientFactory
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public BackendClientFactory(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// Each call builds a new client bound to the given URL; the factory itself keeps only the
        /// shared HTTP client factory.
        /// </summary>
        public Client.IBackendClient Create(string url)
        {
            return new Client.BackendClient(_httpClientFactory, url);
        }
    }
}
