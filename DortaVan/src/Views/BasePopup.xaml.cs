/*
 * Popup page that binds the given view model, records its popup type and dims whatever lies behind
 * it.
 */
using DortaVan.ViewModels;
using DortaVan.Models;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasePopup : PopupPage
    {
        /// <summary>
        /// Direct cast, so reading this throws unless the bound object is a PageViewModel.
        /// </summary>
        public PageViewModel ViewModel => (PageViewModel)BindingContext;

        public PopupType PopupId { get; }

        public BasePopup(BaseViewModel viewModel, PopupType popupType)
        {
            InitializeComponent();

            // Black at 0.92 alpha leaves the page beneath barely visible.
            BackgroundColor = new Xamarin.Forms.Color(0, 0, 0, 0.92);

            PopupId = popupType;
            BindingContext = viewModel;
        }
    }
}
