/*
 * Maps a PopupType to the BasePopup that shows it.
 */
using DortaVan.Models;
using DortaVan.Views;

namespace DortaVan.Services
{
    public interface IPopupsService
    {
        BasePopup GetPopup(PopupType id);
    }
}
