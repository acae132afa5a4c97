/*
 * Builds a logs client bound to the given base URL.
 */
namespace DortaVan.Flasher.Client.Logs
{
    public interface ILogsCloudClientFactory
    {
        ILogsCloudClient Create(string url);
    }
}
