/*
 * Builds the logger units page by passing BasePage a view model resolved from the dependency
 * container, tagged with the LoggerUnits page type.
 */
using DortaVan.Flasher.Client.Spoolstreet;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerUnitsPage : BasePage {
        public LoggerUnitsPage() : base(DependencyResolver.Resolve<LoggerUnitsPageViewModel>(), PageType.LoggerUnits) {
            // Loads the compiled XAML layout after the base constructor has run.
            InitializeComponent();
        }
    }
}
