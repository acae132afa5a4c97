/*
 * Code-behind for the PageType.CableNotConnected page: it hands BasePage a resolved view model and
 * then builds its XAML.
 */
using DortaVan.Helpers;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CableNotConnectedPage : BasePage
    {
        /// <summary>
        /// The view model is resolved in the base-constructor call, so BasePage gets it before this
        /// body runs.
        /// </summary>
        public CableNotConnectedPage()
            : base(DependencyResolver.Resolve<CableNotConnectedPageViewModel>(), Models.PageType.CableNotConnected)
        {
            // Builds the XAML-defined controls, which are compiled ahead of time because of the
            // XamlCompilation attribute.
            InitializeComponent();
        }
    }
}
