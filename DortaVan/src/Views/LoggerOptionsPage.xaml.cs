/*
 * Builds the logger options page from compiled XAML, giving the base page a resolved view model
 * and its page type.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerOptionsPage : BasePage
    {
        public LoggerOptionsPage() : base(DependencyResolver.Resolve<LoggerOptionsPageViewModel>(),
            PageType.LoggerOptions)
        {
            // Runs after the base constructor has finished, so the XAML controls are created only
            // after the base page's setup.
            InitializeComponent();
        }
    }
}
