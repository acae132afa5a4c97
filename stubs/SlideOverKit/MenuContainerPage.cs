// Stands in for SlideOverKit's MenuContainerPage: a content page holding a slide menu, shown by ShowMenu
// and hidden by HideMenu; the platform (here the host) shows the menu while its IsShown is true.
using Xamarin.Forms;

namespace SlideOverKit
{
    public class MenuContainerPage : ContentPage
    {
        private SlideMenuView _slideMenu;

        /// <summary>A menu handed to a page starts hidden there.</summary>
        public SlideMenuView SlideMenu
        {
            get => _slideMenu;
            set
            {
                _slideMenu = value;
                if (value != null)
                {
                    value.IsShown = false;
                }
                OnPropertyChanged();
            }
        }

        public void ShowMenu()
        {
            if (SlideMenu != null)
            {
                SlideMenu.IsShown = true;
            }
        }

        public void HideMenu()
        {
            if (SlideMenu != null)
            {
                SlideMenu.IsShown = false;
            }
        }
    }
}
