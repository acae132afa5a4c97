/*
 * Code-behind for a XAML page whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingCarOptionsPage : BasePage
    {
        public FlashingCarOptionsPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
