/*
 * Builds the settings screen, passing a resolved view model and the Settings page type to
 * BasePage.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BasePage
    {
        public SettingsPage() : base(DependencyResolver.Resolve<SettingsPageViewModel>(), PageType.Settings)
        {
            // Loads the compiled XAML only after the base constructor has run.
            InitializeComponent();
        }
    }
}
