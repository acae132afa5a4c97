/*
 * Code-behind for a compiled XAML page that resolves its view model and passes it, with its page
 * type, to the shared base page.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using SfListView = Syncfusion.ListView.XForms.SfListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwitchableMapDiagnosticsPage : BasePage
    {
        public SwitchableMapDiagnosticsPage() : base(DependencyResolver.Resolve<SwitchableMapDiagnosticsPageViewModel>(), PageType.SwitchableMapDiagnostics)
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
