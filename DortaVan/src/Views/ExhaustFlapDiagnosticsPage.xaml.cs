/*
 * Builds the exhaust flap diagnostics page, passing a resolved view model and its page type to the
 * base page.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExhaustFlapDiagnosticsPage : BasePage
    {
        public ExhaustFlapDiagnosticsPage() : base(DependencyResolver.Resolve<ExhaustFlapDiagnosticsPageViewModel>(), PageType.ExhaustFlapDiagnostics)
        {
            // Loads the compiled XAML markup.
            InitializeComponent();
        }
    }
}
