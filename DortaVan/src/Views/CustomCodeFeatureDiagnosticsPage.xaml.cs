/*
 * Code-behind for a diagnostics page that resolves its view model through DependencyResolver and
 * hands it, with its page type, to the BasePage constructor.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomCodeFeatureDiagnosticsPage : BasePage
    {
        public CustomCodeFeatureDiagnosticsPage() : base(DependencyResolver.Resolve<CustomCodeFeatureDiagnosticsPageViewModel>(), PageType.CustomCodeFeatureDiagnostics)
        {
            // Builds the controls declared in the XAML; this runs after the base constructor has
            // already received the view model.
            InitializeComponent();
        }
    }
}
