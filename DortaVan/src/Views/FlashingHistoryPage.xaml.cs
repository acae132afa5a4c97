/*
 * Builds the flashing history page by handing a resolved view model and its page type to the base
 * page, then loading its layout.
 */
using Xamarin.Forms;
using DortaVan.Models;
using DortaVan.ViewModels;
using DortaVan.Helpers;
using FFImageLoading.Forms;
using DortaVan.Behaviors;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingHistoryPage : BasePage
    {


        public FlashingHistoryPage() : base(DependencyResolver.Resolve<FlashingHistoryPageViewModel>(), PageType.FlashingHistory)
        {
            // Loads the layout that the XamlCompilation attribute has compiled at build time.
            InitializeComponent();
        }
    }
}
