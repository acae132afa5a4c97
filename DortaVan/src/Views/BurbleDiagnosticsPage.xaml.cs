/*
 * Builds a diagnostics page by resolving its view model from the dependency resolver and passing
 * it to the base page with its page type.
 */
using DortaVan.Helpers;
using DortaVan.ViewModels;
using DortaVan.Models;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BurbleDiagnosticsPage : BasePage
    {
        public BurbleDiagnosticsPage() :
            base(DependencyResolver.Resolve<BurbleDiagnosticsPageViewModel>(), PageType.BurbleDiagnostics)
        {
            // Loads the compiled XAML layout after the base constructor has already received the
            // view model.
            InitializeComponent();
        }
    }
}
