/*
 * Logs client that posts a pack request to the service's createpack endpoint and returns the
 * deserialized response, leaving transport to the shared REST base class.
 */
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Logs.Contract;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Client.Logs
{
    public class LogsCloudClient : RestHttpClientBase, ILogsCloudClient
    {

        public LogsCloudClient(IHttpClientFactory httpClientFactory, string url) : base(url, httpClientFactory)
        {
        }

        public async Task<CreateDatalogPackResponse> CreateDatalogPack(CreateDatalogPackRequest dto)
        {
            // The path is relative and is passed with the request object unchanged.
            return await PostAsync<CreateDatalogPackResponse>("api/datalogs/createpack", dto);
        }
    }
}
