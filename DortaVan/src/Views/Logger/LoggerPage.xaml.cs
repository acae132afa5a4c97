/*
 * Builds the logger page around a view model resolved from the dependency container, and passes
 * each appearing event on to the gauge dashboard after the base page handles it.
 */
using DortaVan.ViewModels.Logger;
using DortaVan.Models;
using DortaVan.Helpers;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerPage : BasePage
    {
        public LoggerPage() : base(DependencyResolver.Resolve<LoggerPageViewModel>(), PageType.Logger)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            gaugeDashboard.OnAppearing();
        }
    }
}
