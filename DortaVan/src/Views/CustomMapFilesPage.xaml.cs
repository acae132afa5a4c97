/*
 * Builds the custom map files page from compiled XAML and a resolved view model.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomMapFilesPage : BasePage
    {
        /// <summary>
        /// The base constructor receives the view model and page type before InitializeComponent
        /// loads the XAML.
        /// </summary>
        public CustomMapFilesPage() : base(DependencyResolver.Resolve<CustomMapFilesPageViewModel>(), PageType.CustomMapFiles)
        {
            InitializeComponent();
        }
    }
}
