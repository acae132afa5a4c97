/*
 * Builds the side menu from its XAML, then binds it to a SideMenuViewModel taken from the
 * dependency resolver.
 */
using DortaVan.Helpers;
using DortaVan.ViewModels;
using SlideOverKit;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuView : SlideMenuView
    {
        private readonly SideMenuViewModel _viewModel;

        public SideMenuView()
        {
            InitializeComponent();

            _viewModel = DependencyResolver.Resolve<SideMenuViewModel>();
            // Bindings declared in the XAML read from this view model once it is set.
            BindingContext = _viewModel;
        }
    }
}
