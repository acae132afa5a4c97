/*
 * Adds a setter for each setting that IDevModeAccessor reads. SetMasterAsSlaveLogging pairs with
 * ShouldLogMasterAsSlave, and SetLogEcuCommunication pairs with ShouldLogEcuCommunication.
 */
namespace DortaVan.Flasher.Services.DevMode
{
    public interface IDevModeService : IDevModeAccessor
    {
        void SetDevMode(bool value);

        void SetDevLogging(bool value);

        void SetDevUploadLoggerVariablesCsv(bool value);
        void SetEnetIp(string ip);
        void SetFakeLogging(bool value);
        void SetMasterAsSlaveLogging(bool value);
        void SetLogEcuCommunication(bool value);
        void SetLoggerFileBufferSize(int value);

        /// <summary>Reads every setting once, so later reads come from memory.</summary>
        void Init();
    }
}
