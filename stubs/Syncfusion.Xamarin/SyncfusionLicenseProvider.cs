// Stands in for Syncfusion.Licensing's SyncfusionLicenseProvider: the key is accepted and not validated.
using NLog;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static void RegisterLicense(string licenseKey)
            => Logger.Info("Syncfusion licence key registered ({Length} characters, not validated)", licenseKey?.Length ?? 0);
    }
}
