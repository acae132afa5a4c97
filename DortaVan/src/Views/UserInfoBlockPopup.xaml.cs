/*
 * Code-behind for a XAML popup that hands its resolved view model and the UserInfoBlock popup type
 * to the base popup.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoBlockPopup : BasePopup
    {
        public UserInfoBlockPopup()
            : base(DependencyResolver.Resolve<UserInfoBlockPopupViewModel>(), PopupType.UserInfoBlock)
        {
            // Loads the compiled XAML controls, which happens after the base constructor has run.
            InitializeComponent();
        }
    }
}
