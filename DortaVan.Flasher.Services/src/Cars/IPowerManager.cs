/*
 * Acquires and releases a wake lock; when acquiring, disableBluetooth defaults to true.
 */
namespace DortaVan.Flasher.Services.Cars
{
    public interface IPowerManager
    {
        void AcquireWakeLock(bool disableBluetooth = true);
        void ReleaseWakeLock();
    }
}
