using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Models;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>
    /// Tracks the connected car by fingerprint. ChangeConnectedCar switches it without opening a
    /// connection, and Connect passes a null sgbdIndex and connection unless the caller supplies
    /// them.
    /// </summary>
    public interface IDCANService
    {
        string ConnectedCarFingerprint { get; }
        void ChangeConnectedCar(string fingerprint);
        Task<Car> GetConnectedCar();

        /// <summary>
        ///  Initializes a connection and returns an error code, if such is available or the owner ID for the connection.
        /// </summary>
        Task<string> Connect(int? sgbdIndex = null, ICarConnection carConnection = null);
    }
}
