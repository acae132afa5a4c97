/*
 * Read-only view of the retail mode, the signed-in user and the car support check, shared across
 * services.
 */
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.AppContext
{
    public interface IAppContext
    {
        RetailModeEnum RetailMode { get; }
        User.User CurrentUser { get; }
        bool SupportCar(string vin, CarRegion carRegion);
    }
}
