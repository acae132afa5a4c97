namespace DortaVan.Flasher.Services.DevMode
{
    /// <summary>
    /// Exposes the setters, so consumers that only read should depend on IDevModeAccessor.
    /// </summary>
    public interface IDevModeService : IDevModeAccessor
    {
        void SetDevMode(bool value);

        void SetDevLogging(bool value);

        void SetDevUploadLoggerVariablesCsv(bool value);
        void SetEnetIp(string ip);
    }
}
