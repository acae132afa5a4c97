/*
 * Code-behind for a compiled XAML page that passes a view model and PageType.Pending to BasePage,
 * resolving the view model itself or taking one from the caller.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingPage : BasePage
    {
        /// <summary>
        /// Gets its view model from DependencyResolver, so the page can be created without
        /// arguments.
        /// </summary>
        public PendingPage()
            : base(DependencyResolver.Resolve<PendingPageViewModel>(), PageType.Pending)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses the caller's view model instead of resolving one.
        /// </summary>
        public PendingPage(PendingPageViewModel viewModel)
            : base(viewModel, PageType.Pending)
        {
            InitializeComponent();
        }
    }
}
