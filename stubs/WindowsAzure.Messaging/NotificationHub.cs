// Stands in for WindowsAzure.Messaging.NotificationHubs' NotificationHub and INotificationListener: no hub is
// reached from this machine, so each call is accepted and logged.
using System.Collections.Generic;
using NLog;

namespace WindowsAzure.Messaging.NotificationHubs
{
    /// <summary>Receives pushes; none arrive here.</summary>
    public interface INotificationListener
    {
    }

    public static class NotificationHub
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static void ClearTags() => Logger.Info("Notification hub tags cleared");

        /// <summary>The tags are accepted.</summary>
        public static bool AddTags(IList<string> tags)
        {
            Logger.Info("Notification hub tags added: {Tags}", string.Join(", ", tags));
            return true;
        }

        public static void SetListener(INotificationListener listener)
            => Logger.Info("Notification hub listener set: {Listener}", listener?.GetType().Name);

        /// <summary>DortaVan.Droid passes its Android application; the hub is not contacted, so it is not kept.</summary>
        public static void Start(object application, string hubName, string connectionString)
            => Logger.Info("Notification hub '{HubName}' started (not contacted from this machine)", hubName);
    }
}
