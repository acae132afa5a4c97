/*
 * Xamarin.Forms view whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerDisplayGaugesView : ContentView
    {
        public LoggerDisplayGaugesView()
        {
            // Builds the elements declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
