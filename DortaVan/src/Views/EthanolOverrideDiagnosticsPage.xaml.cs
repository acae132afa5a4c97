/*
 * Xamarin.Forms page that resolves its view model through DependencyResolver and hands it, with
 * its PageType tag, to BasePage.
 */
using DortaVan.Helpers;
using DortaVan.ViewModels;
using DortaVan.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EthanolOverrideDiagnosticsPage : BasePage
    {
        public EthanolOverrideDiagnosticsPage() : base(DependencyResolver.Resolve<EthanolOverrideDiagnosticsPageViewModel>(), PageType.EthanolOverrideDiagnostics)
        {
            // Builds the compiled XAML controls, after BasePage's constructor has received the
            // view model.
            this.InitializeComponent();
        }
    }
}
