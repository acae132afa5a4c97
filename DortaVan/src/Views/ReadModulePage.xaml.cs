/*
 * Builds a page whose view model comes from the dependency resolver and is handed, with the
 * ReadModule page type, to the shared base page before the XAML layout loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DortaVan.Helpers;
using DortaVan.Ecu.Common;
using DortaVan.ViewModels;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.DataGrid.Converters;
using DortaVan.Localization;
using DortaVan.Logging;
using DortaVan.Models;
using DortaVan.Files;
using Newtonsoft.Json.Serialization;

namespace DortaVan.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadModulePage : BasePage
    {
        public ReadModulePage() : base(DependencyResolver.Resolve<ReadModulePageViewModel>(), PageType.ReadModule)
        {
            // Loads the XAML-declared controls, compiled at build time per the attribute; it runs
            // after the base constructor.
            InitializeComponent();
        }
    }
}
