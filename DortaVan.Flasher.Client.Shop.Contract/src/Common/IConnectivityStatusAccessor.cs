using System.Threading.Tasks;

namespace DortaVan.Flasher.Client.Common
{
    /// <summary>
    /// Online state of the app; services report each successful call through PingConnectionEstablished.
    /// </summary>
    public interface IConnectivityStatusAccessor
    {
        Task<bool> IsConnected();

        Task PingConnectionEstablished();
    }
}
