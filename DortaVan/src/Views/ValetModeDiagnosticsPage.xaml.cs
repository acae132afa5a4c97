/*
 * Builds the valet mode diagnostics page on a view model from the dependency resolver and its page
 * type.
 */
using DortaVan.Helpers;
using DortaVan.ViewModels;
using DortaVan.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValetModeDiagnosticsPage : BasePage
    {
        public ValetModeDiagnosticsPage() : base(DependencyResolver.Resolve<ValetModeDiagnosticsPageViewModel>(), PageType.ValetModeDiagnostics)
        {
            // Loads the compiled XAML layout declared for this page.
            InitializeComponent();
        }
    }
}
