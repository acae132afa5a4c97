/*
 * Contract for supplying the first page the application shows at startup.
 */
using Xamarin.Forms;

namespace DortaVan.Bootstrap
{
    public interface IApplicationBootstrapService
    {
        Page GetStartupPage();
    }
}
