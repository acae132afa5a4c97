/*
 * A resource dictionary whose entries come from its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemplatesResource : ResourceDictionary
    {
        public TemplatesResource()
        {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
