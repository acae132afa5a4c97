/*
 * Maps a PageType to the BasePage that shows it.
 */
using DortaVan.Models;
using DortaVan.Views;

namespace DortaVan.Services
{
    public interface IPagesService
    {
        BasePage GetPage(PageType id);
    }
}
