/*
 * Connection status: not connected, connected over ENET only, or connected to the car.
 */
namespace DortaVan.Flasher.Services.Models
{
    public enum CarConnectivity
    {
        NotConnected,
        EnetConnected,
        CarConnected
    }
}
