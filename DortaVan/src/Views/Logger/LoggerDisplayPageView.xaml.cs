/*
 * Code-behind for the logger display page; its view model comes from the dependency resolver and
 * is passed to the base page.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels.Logger;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerDisplayPageView : BasePage
    {
        public LoggerDisplayPageView() : base(DependencyResolver.Resolve<LoggerDisplayPageViewModel>(), PageType.LoggerDisplay)
        {
            // Loads the XAML-defined controls; this runs after the base constructor has already
            // been given the view model.
            InitializeComponent();
        }
    }
}
