/*
 * Code-behind for a content view whose layout is entirely declared in XAML, which is compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerParametersModuleView : ContentView
    {
        public LoggerParametersModuleView()
        {
            InitializeComponent();
        }
    }
}
