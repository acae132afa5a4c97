/*
 * A platform notification listener, initialized from a NotificationsConfig, that takes device tags
 * as a list.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.Notifications
{
    public interface IPlatformNotificationListenerService
    {
        void SpecifyDeviceTags(IReadOnlyList<string> tags);
        void Init(NotificationsConfig config);
    }
}
