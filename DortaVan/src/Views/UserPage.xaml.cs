/*
 * Builds the user page by resolving its view model and passing it, tagged as the user page type,
 * to BasePage.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPage : BasePage
    {
        public UserPage() : base(DependencyResolver.Resolve<UserPageViewModel>(), PageType.User)
        {
            // Runs after the base constructor has already received the view model.
            InitializeComponent();
        }
    }
}
