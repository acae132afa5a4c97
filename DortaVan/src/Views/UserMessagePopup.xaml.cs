/*
 * Xamarin.Forms popup that resolves its view model and passes it, tagged UserMessage, to
 * BasePopup.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserMessagePopup : BasePopup
    {
        public UserMessagePopup() : base(DependencyResolver.Resolve<UserMessagePopupViewModel>(), PopupType.UserMessage)
        {
            // Runs only after the base constructor has received the view model.
            InitializeComponent();
        }
    }
}
