/*
 * Defines the registration screen, whose compiled XAML layout is paired with a resolved view model
 * through the shared page base.
 */
using DortaVan.ViewModels;
using DortaVan.Models;
using DortaVan.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : BasePage
    {
        /// <summary>
        /// The base constructor receives the view model and the Register page type.
        /// </summary>
        public RegisterPage() : base(
            DependencyResolver.Resolve<RegisterPageViewModel>(), 
            PageType.Register)
        {
            // Builds the XAML-declared controls.
            InitializeComponent();
        }
    }
}
