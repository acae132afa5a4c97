/*
 * Code-behind whose only job is loading this view's compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls.Gauges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGaugeView : ContentView
    {
        public BigGaugeView()
        {
            // Without this call, the view shows nothing.
            InitializeComponent();
        }
    }
}
