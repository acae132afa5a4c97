/*
 * Code-behind for a page that resolves its view model from the dependency resolver and passes it,
 * with the LoggerAlertItem page type, to the base page.
 */
using BrameVex.DiagProtocolInterface;
using DortaVan.Ecu.Client;
using DortaVan.Flasher.Commands;
using DortaVan.Helpers;
using DortaVan.Logging;
using DortaVan.Localization;
using DortaVan.ViewModels.Logger;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerAlertItemPage : BasePage
    {
        public LoggerAlertItemPage() : base(DependencyResolver.Resolve<LoggerAlertItemPageViewModel>(),
            Models.PageType.LoggerAlertItem)
        {
            // Builds the page's controls from its XAML, which is compiled at build time because of
            // the XamlCompilation attribute.
            InitializeComponent();
        }

    }
}
