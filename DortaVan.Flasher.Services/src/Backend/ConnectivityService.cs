using System;
using System.Net.Http;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.AppContext;
using NLog;

namespace DortaVan.Flasher.Services.Backend
{
    /// <summary>
    /// Online means the backend answered lately: a call that succeeded (PingConnectionEstablished)
    /// counts for a while, otherwise IsConnected asks the backend's address (any HTTP answer counts).
    /// </summary>
    public class ConnectivityService : IConnectivityStatusAccessor
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan ConfirmedFor = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan ProbeTimeout = TimeSpan.FromSeconds(5);

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IAppContext _appContext;
        private DateTime _lastEstablishedUtc = DateTime.MinValue;

        public ConnectivityService(IHttpClientFactory httpClientFactory, IAppContext appContext)
        {
            _httpClientFactory = httpClientFactory;
            _appContext = appContext;
        }

        public async Task<bool> IsConnected()
        {
            if (DateTime.UtcNow - _lastEstablishedUtc < ConfirmedFor)
            {
                return true;
            }

            try
            {
                using var client = _httpClientFactory.CreateBackendClient(_appContext.GetBackendUrl(), ProbeTimeout);
                using var response = await client.SendAsync(new HttpRequestMessage(HttpMethod.Head, string.Empty));
                await PingConnectionEstablished();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Backend not reachable");
                return false;
            }
        }

        public Task PingConnectionEstablished()
        {
            _lastEstablishedUtc = DateTime.UtcNow;
            return Task.CompletedTask;
        }
    }
}
