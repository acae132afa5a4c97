/*
 * Creates an IFilesOnlineStorage for downloading car files and their keys.
 */
namespace DortaVan.Flasher.Services.Cars.Files.OnlineStorage
{
    public interface IFilesOnlineStorageFactory
    {
        IFilesOnlineStorage Create();
    }
}
