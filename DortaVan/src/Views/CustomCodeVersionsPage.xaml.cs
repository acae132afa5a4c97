/*
 * Sets up the custom code versions page by giving BasePage a view model from the dependency
 * resolver and its page type, then loading the compiled XAML.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomCodeVersionsPage : BasePage
    {
        public CustomCodeVersionsPage() : base(DependencyResolver.Resolve<CustomCodeVersionsPageViewModel>(), PageType.CustomCodeVersions)
        {
            InitializeComponent();
        }
    }
}
