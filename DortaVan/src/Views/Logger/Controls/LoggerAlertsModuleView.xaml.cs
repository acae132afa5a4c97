/*
 * Code-behind for a XAML-compiled content view; its constructor loads the markup.
 */
#nullable enable
using DortaVan.Logging;
using DortaVan.ViewModels.Logger;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerAlertsModuleView : ContentView
    {
        public LoggerAlertsModuleView()
        {
            // Builds the elements declared in the paired XAML, so named elements exist once
            // construction finishes.
            InitializeComponent();
        }
    }
}
