using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars.Connectivity
{
    public interface ICarConnectionService
    {
        bool ConnectionReservation { get; }
        /// <summary>
        /// Unlike Connect, this returns synchronously. ConnectionReservation exposes the
        /// reservation state.
        /// </summary>
        ICarConnection TryConnect(string ownerId);

        /// <summary>
        /// Initiates a connection. If the connection has already been established, the task completes immediately.
        /// Only the first caller gets a reconnected Handler. The other callers get the cached instance.
        /// </summary>
        /// <summary>
        /// The gateway's address: discovery to the ENET address setting, broadcast discovery only
        /// with allowBroadcast and no setting; null when nothing answers and nothing is set.
        /// </summary>
        Task<UNI_Flash.Utils.EnetAddress> ResolveAddress(bool allowBroadcast);

        Task<ICarConnection> Connect(string ownerId, bool disableBluetooth = false);
    }
}
