/*
 * Code-behind for a XAML-compiled resource dictionary; its constructor loads the entries from the
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GaugeValuesStylesResource : ResourceDictionary
    {
        public GaugeValuesStylesResource()
        {
            InitializeComponent();
        }
    }
}
