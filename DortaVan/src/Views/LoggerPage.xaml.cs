/*
 * Code-behind for the logger page, which gets its view model from the dependency resolver and
 * hands it to the base page with the logger page type.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerPage : BasePage
    {
        public LoggerPage() : base(
            DependencyResolver.Resolve<LoggerPageViewModel>(),
            PageType.Logger
        )
        {
            // Loads the compiled XAML layout after the base constructor has already received the
            // view model.
            InitializeComponent();
        }
    }
}
