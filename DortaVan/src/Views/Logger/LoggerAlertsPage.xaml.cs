/*
 * Builds the logger alerts page by passing a view model from DependencyResolver and the
 * LoggerAlerts page type to BasePage.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels.Logger;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerAlertsPage : BasePage
    {
        public LoggerAlertsPage() : base(DependencyResolver.Resolve<LoggerAlertsPageViewModel>(), PageType.LoggerAlerts)
        {
            // Loads the compiled XAML layout, which happens only after the base constructor has
            // run.
            InitializeComponent();
        }
    }
}
