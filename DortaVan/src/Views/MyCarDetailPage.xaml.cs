/*
 * Declares a Xamarin.Forms page that hands BasePage a resolved MyCarDetailPageViewModel and the
 * PageType.MyCarDetails tag.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCarDetailPage : BasePage
    {
        public MyCarDetailPage()
            : base(DependencyResolver.Resolve<MyCarDetailPageViewModel>(), PageType.MyCarDetails)
        {
            // Loads the page's XAML markup, which is compiled at build time.
            InitializeComponent();
        }
    }
}
