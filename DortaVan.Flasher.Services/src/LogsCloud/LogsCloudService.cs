using System.Threading.Tasks;
using DortaVan.Flasher.Client.Logs;
using DortaVan.Flasher.Client.Logs.Contract;
using DortaVan.Flasher.Services.AppContext;

namespace DortaVan.Flasher.Services.LogsCloud
{
    /// <summary>Creates datalog packs in the logs cloud, at the logs cloud address setting.</summary>
    public class LogsCloudService : ILogsCloudService
    {
        private readonly ILogsCloudClientFactory _logsCloudClientFactory;
        private readonly IAppContext _appContext;

        public LogsCloudService(ILogsCloudClientFactory logsCloudClientFactory, IAppContext appContext)
        {
            _logsCloudClientFactory = logsCloudClientFactory;
            _appContext = appContext;
        }

        public Task<CreateDatalogPackResponse> CreateDatalogPack(CreateDatalogPackRequest request)
        {
            return _logsCloudClientFactory.Create(_appContext.GetLogsCloudUrl()).CreateDatalogPack(request);
        }
    }
}
