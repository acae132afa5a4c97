/*
 * Builds the sync screen, resolving its view model and passing it to the base page with its page
 * type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : BasePage
    {
        public SyncPage() : base(DependencyResolver.Resolve<SyncPageViewModel>(), PageType.SyncPage)
        {
            // Loads the compiled XAML layout so the page's controls exist.
            InitializeComponent();
        }
    }
}
