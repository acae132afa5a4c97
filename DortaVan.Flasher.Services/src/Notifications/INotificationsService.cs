/*
 * Initializes notifications and subscribes to topics for a user and that user's cars.
 */
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Notifications
{
    public interface INotificationsService
    {
        Task SubscribeToUserTopics(User.User user, IReadOnlyCollection<Car> cars);
        Task Init();
    }
}
