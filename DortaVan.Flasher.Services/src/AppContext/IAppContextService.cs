/*
 * Startup hook whose implementation sets the shared retail mode, which reads as DortaVan until it
 * runs.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.AppContext
{
    public interface IAppContextService
    {
        Task Initialize();
    }
}
