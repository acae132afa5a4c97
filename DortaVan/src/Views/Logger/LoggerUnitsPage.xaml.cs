/*
 * Page code that resolves its LoggerUnitsPageViewModel from DependencyResolver and passes it,
 * tagged PageType.LoggerUnits, to BasePage.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Resources;
using DortaVan.ViewModels.Logger;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerUnitsPage : BasePage
    {
        public LoggerUnitsPage() : base(DependencyResolver.Resolve<LoggerUnitsPageViewModel>(), PageType.LoggerUnits)
        {
            // Loads the compiled XAML after the base constructor has received the view model.
            InitializeComponent();
        }
    }
}
