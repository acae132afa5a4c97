/*
 * Code-behind for a XAML-defined class whose markup is compiled ahead of time.
 */
using Xamarin.Forms.Xaml;

namespace DortaVan.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DortaVanThemeResource
    {
        public DortaVanThemeResource()
        {
            // Builds the content declared in the paired XAML.
            InitializeComponent();
        }
    }
}
