/*
 * Code-behind for a compiled XAML page that resolves its view model and passes it, with
 * PageType.BuyFlashStage, to BasePage.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyFlashStagePage : BasePage
    {
        public BuyFlashStagePage()
            : base(DependencyResolver.Resolve<BuyFlashStagePageViewModel>(), PageType.BuyFlashStage)
        {
            // Builds the controls declared in XAML, which happens after the base constructor has
            // already received the view model.
            InitializeComponent();
        }
    }
}
