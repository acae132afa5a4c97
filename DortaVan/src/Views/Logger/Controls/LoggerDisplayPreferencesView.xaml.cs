/*
 * Code-behind for a content view whose layout is declared in XAML compiled at build time; the
 * constructor only loads that layout.
 */
using Plugin.Multilingual;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerDisplayPreferencesView : ContentView
    {
        public LoggerDisplayPreferencesView()
        {
            InitializeComponent();
        }

    }
}
