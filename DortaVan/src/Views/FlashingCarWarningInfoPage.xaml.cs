/*
 * Xamarin.Forms page that passes a resolved view model and its page type to BasePage, then builds
 * its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Resources;
using DortaVan.ViewModels;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingCarWarningInfoPage : BasePage
    {
        /// <summary>
        /// The base constructor gets the view model before the body runs, so it exists before
        /// InitializeComponent.
        /// </summary>
        public FlashingCarWarningInfoPage() : base(DependencyResolver.Resolve<FlashingCarWarningInfoPageViewModel>(),
                                                   PageType.FlashingCarWarningInfo)
        {
            // Builds the controls declared in this page's compiled XAML.
            InitializeComponent();
        }
    }
}
