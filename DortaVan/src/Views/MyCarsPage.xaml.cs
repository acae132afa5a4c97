/*
 * Builds a page whose constructor passes a resolved MyCarsPageViewModel and the MyCars page type
 * to the BasePage constructor.
 */
using DortaVan.Helpers;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCarsPage : BasePage
    {
        public MyCarsPage() : base(DependencyResolver.Resolve<MyCarsPageViewModel>(), Models.PageType.MyCars)
        {
            // Loads the page's XAML layout after the base constructor has received the view model.
            InitializeComponent();
        }

    }
}
