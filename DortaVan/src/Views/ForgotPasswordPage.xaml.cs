/*
 * Builds the forgot-password page, passing a resolved view model and the ForgotPassword page type
 * to the base page.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : BasePage
    {
        public ForgotPasswordPage() : base(DependencyResolver.Resolve<ForgotPasswordPageViewModel>(), PageType.ForgotPassword)
        {
            // Loads the compiled XAML markup, which runs only after the base constructor has
            // received the view model.
            InitializeComponent();
        }
    }
}
