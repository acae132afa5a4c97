/*
 * Sends a request to create a datalog pack and returns the response, asynchronously.
 */
using DortaVan.Flasher.Client.Logs.Contract;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.LogsCloud
{
    public interface ILogsCloudService
    {
        Task<CreateDatalogPackResponse> CreateDatalogPack(CreateDatalogPackRequest request);
    }
}
