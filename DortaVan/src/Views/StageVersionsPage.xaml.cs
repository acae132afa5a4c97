/*
 * Builds the stage versions page by resolving its view model from the dependency resolver and
 * passing it, with the page type, to the base page.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;

using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StageVersionsPage : BasePage
    {
        public StageVersionsPage() : base(DependencyResolver.Resolve<StageVersionsPageViewModel>(), PageType.StageVersions)
        {
            InitializeComponent();
        }
    }
}
