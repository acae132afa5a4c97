/*
 * Code-behind for a XAML content view whose layout comes entirely from its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RectangleGaugeView : ContentView
    {
        public RectangleGaugeView()
        {
            // Builds the markup-declared children; without it the view renders empty.
            InitializeComponent();
        }
    }
}
