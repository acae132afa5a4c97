/*
 * Builds a page that resolves its view model from the dependency resolver and hands it, with the
 * history-detail page type, to the base page.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingHistoryDetailPage : BasePage
    {
        public FlashingHistoryDetailPage() : base (DependencyResolver.Resolve<FlashingHistoryDetailPageViewModel>(), PageType.FlashHistoryDetail)
        {
            // Loads the page's XAML-declared controls, which are compiled at build time because of
            // the class attribute.
            this.InitializeComponent();
        }
    }
}
