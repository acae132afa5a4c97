/*
 * Opens pages by PageType and popups by PopupType, each with an optional argument, and can go
 * back, close a popup, open the side menu or show an action sheet. Init receives the
 * INavigationRoot that supplies the page container.
 */
using DortaVan.Models;
using DortaVan.ViewModels;
using System.Threading.Tasks;

namespace DortaVan.Services
{
    public interface INavigationService
    {
        BaseViewModel CurrentViewModel { get; }

        void Init(INavigationRoot mainPage);

        void OpenSideMenu();

        Task NavigateAsync(PageType pageId, object arg = null);

        Task NavigateToPreviousAsync(object arg = null);

        Task NavigateToPopupAsync(PopupType popupId, object arg = null);

        Task ClosePopupAsync();

        Task<string> DisplayActionSheet(string title, string cancel, params string[] buttons);
    }
}
