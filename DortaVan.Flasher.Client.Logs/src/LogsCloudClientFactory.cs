/*
 * Creates logs clients on demand, each bound to the URL it is given and all sharing the one HTTP
 * client factory.
 */
using DortaVan.Flasher.Client.Common;

namespace DortaVan.Flasher.Client.Logs
{
    public class LogsCloudClientFactory : ILogsCloudClientFactory
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public LogsCloudClientFactory(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        public ILogsCloudClient Create(string url)
        {
            // A new client is built on every call; none are cached or reused.
            return new LogsCloudClient(_httpClientFactory, url);
        }
    }
}
