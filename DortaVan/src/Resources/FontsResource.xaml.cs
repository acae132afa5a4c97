/*
 * Code-behind pairing this class with its compiled XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace DortaVan.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontsResource
    {
        public FontsResource()
        {
            // Without this call, the XAML-declared content is never built.
            InitializeComponent();
        }
    }
}
