namespace DortaVan.Files
{
    /// <summary>
    /// Folders of the app's files, all under the app's data folder. Each getter creates its
    /// folder when it is missing.
    /// </summary>
    public interface IDirectoryPathFactory
    {
        string GetDataPath();
        string GetMapsPath();
        string GetLoggerPath();
        string GetCarLoggerPath(string vin);
        string GetPublicStoragePath();
        string GetSharePath();
    }

    /// <summary>Adds the per-car folders (by VIN) that replaced the shared maps folder.</summary>
    public interface ICarDirectoryPathFactory : IDirectoryPathFactory
    {
        string GetCarMapsPath(string vin);
    }
}
