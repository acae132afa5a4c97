using WindowsAzure.Messaging.NotificationHubs;

namespace DortaVan.Droid.Services.Notifications
{
    /// <summary>The notification hub's listener; the messages it receives go to this notification channel.</summary>
    public class AzureListener : INotificationListener
    {
        public AzureListener(string channelId)
        {
            ChannelId = channelId;
        }

        public string ChannelId { get; }
    }
}
