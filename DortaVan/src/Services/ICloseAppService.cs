/*
 * Offers a single call to close the running application.
 */
namespace DortaVan.Services
{
    public interface ICloseAppService
    {
        void CloseApplication();
    }
}
