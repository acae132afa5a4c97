/*
 * Login screen code-behind: it resolves a LoginPageViewModel, passes it with PageType.Login to
 * BasePage, then loads the compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BasePage
    {
        public LoginPage() : base(DependencyResolver.Resolve<LoginPageViewModel>(), PageType.Login)
        {
            // Runs only after the base constructor has already received the resolved view model.
            InitializeComponent();       
        }
    }
}
