/*
 * Creates the ReadDtc page, giving the base page a ReadDtcPageViewModel resolved through
 * DependencyResolver and the PageType.ReadDtc value.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadDtcPage : BasePage
    {
        public ReadDtcPage()
            : base(DependencyResolver.Resolve<ReadDtcPageViewModel>(), PageType.ReadDtc)
        {
            // Builds the layout from the XAML, which the XamlCompilation attribute compiles ahead
            // of time.
            InitializeComponent();
        }
    }
}
