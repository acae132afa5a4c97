/*
 * Code-behind whose paired XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls.Gauges {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmallGaugeView {
        public SmallGaugeView() {
            // Builds the elements declared in that XAML.
            InitializeComponent();
        }
    }
}
