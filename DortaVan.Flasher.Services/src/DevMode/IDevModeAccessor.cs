/*
 * Reads developer settings: dev mode and logging switches, an ENET IP, ECU communication logging,
 * and the logger file buffer size.
 */
namespace DortaVan.Flasher.Services.DevMode
{
    public interface IDevModeAccessor
    {
        bool IsDevMode();

        bool IsDevLogging();

        bool IsDevUploadLoggerVariablesCsv();

        string GetEnetIp();

        bool IsFakeLogging();

        bool ShouldLogMasterAsSlave();

        bool ShouldLogEcuCommunication();

        int GetLoggerFileBufferSize();
    }
}
