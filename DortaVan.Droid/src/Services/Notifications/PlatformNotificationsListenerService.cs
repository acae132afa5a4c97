/*
 * Android link to Azure Notification Hubs, registered as the Xamarin.Forms dependency for
 * IPlatformNotificationListenerService. Init has to run before tags are used. It creates the
 * notification channel, installs an AzureListener bound to that channel id, and starts the hub. It
 * starts the hub with the current activity's Application, the hub name and the listen connection
 * string. SpecifyDeviceTags then sets which tags the device receives.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using WindowsAzure.Messaging.NotificationHubs;
using DortaVan.Flasher.Services.Notifications;
using DortaVan.Localization.Resources;
using NLog;
using Application = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.Services.Notifications.PlatformNotificationsListenerService))]

namespace DortaVan.Droid.Services.Notifications
{
    public class PlatformNotificationsListenerService : IPlatformNotificationListenerService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public void SpecifyDeviceTags(IReadOnlyList<string> tags)
        {
            // Clearing first makes the given list replace the device's tags instead of adding to
            // them.
            NotificationHub.ClearTags();
            // The result of AddTags is only logged; a failure does not throw or retry.
            var operationSuccessful = NotificationHub.AddTags(tags.ToList());
            Logger.Info("Device tags applied: {TAGS}. Success: {SUCCESS}", string.Join(", ", tags), operationSuccessful);
        }

        public void Init(NotificationsConfig config)
        {
            CreateNotificationChannel(config.ChannelId);
            NotificationHub.SetListener(new AzureListener(config.ChannelId));
            // Start needs a current activity, because its Application comes from
            // CrossCurrentActivity.
            NotificationHub.Start(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Application, config.NotificationHubName,
                config.ListenConnectionString);
        }

        private void CreateNotificationChannel(string channelId)
        {
            // Notification channels exist only from Android 8.0 (API 26); on older versions this
            // step is skipped.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel(channelId, AppResources.NotificationChannelName, NotificationImportance.Default)
                {
                    Description = AppResources.NotificationChannelDescription
                };

                NotificationManager notificationManager = NotificationManager.FromContext(Application.Context);
                notificationManager.CreateNotificationChannel(channel);
            }
        }
    }
}
