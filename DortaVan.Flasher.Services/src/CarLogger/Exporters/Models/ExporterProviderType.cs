/*
 * Kinds of log export target, and whether an exporter works anonymously or on behalf of a user.
 */
namespace DortaVan.Flasher.Services.CarLogger.Exporters.Models
{
    public enum ExporterProviderType
    {
        /// <summary>
        /// No explicit values, so DortaVanLogsCloud is 0 and is the default value of this enum.
        /// </summary>
        DortaVanLogsCloud,
        Spoolstreet,
        File
    }

    public enum ExporterProviderAuthenticationType
    {
        Anonymous,
        User,
    }
}
