/*
 * Exposes a navigation page container and a current page, both read-only.
 */
using DortaVan.Views;
using Xamarin.Forms;

namespace DortaVan.Models
{
    public interface INavigationRoot
    {
        NavigationPage CurrentPageContainer { get; }

        BasePage CurrentPage { get; }
    }
}
