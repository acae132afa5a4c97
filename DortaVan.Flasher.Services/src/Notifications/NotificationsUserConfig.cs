/*
 * Holds the notification tag list stored in the user's tag attribute.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.Notifications
{
    public class NotificationsUserConfig
    {
        public List<string> Tags { get; set; }
    }
}
