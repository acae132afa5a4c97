/*
 * Supplies the fixed hub name, channel id and listen connection string that NotificationsService
 * passes to the platform listener on Init.
 */
namespace DortaVan.Flasher.Services.Notifications
{
    public class NotificationsConfig
    {
        public string NotificationHubName { get; }
        public string ChannelId { get; }
        public string ListenConnectionString { get; }

        /// <summary>
        /// Private, so Create is the only way to obtain an instance.
        /// </summary>
        private NotificationsConfig(string notificationHubName, string channelId, string listenConnectionString)
        {
            NotificationHubName = notificationHubName;
            ChannelId = channelId;
            ListenConnectionString = listenConnectionString;
        }

        public static NotificationsConfig Create()
        {
            // Each call builds a new instance with the same constant values.
            return new NotificationsConfig(
                notificationHubName: "dortavan-hub",
                channelId: "dortavan_channel",
                listenConnectionString: "Endpoint=sb://notifications-namespace.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY>");
        }
    }
}
