/*
 * Builds the SMS login screen by giving the base page a view model from the dependency resolver
 * and the login page type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DortaVan.Helpers;
using DortaVan.ViewModels;
using DortaVan.Models;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmsLoginPage : BasePage
    {
        public SmsLoginPage() : base(DependencyResolver.Resolve<SmsLoginPageViewModel>(), PageType.Login)
        {
            // Loads the compiled XAML layout only after the base constructor has already received
            // the view model.
            InitializeComponent();
        }
    }
}
