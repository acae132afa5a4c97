/*
 * Contract for sending a datalog pack to the logs service and awaiting its response.
 */
using DortaVan.Flasher.Client.Logs.Contract;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Client.Logs
{
    public interface ILogsCloudClient
    {
        Task<CreateDatalogPackResponse> CreateDatalogPack(CreateDatalogPackRequest request);
    }
}
