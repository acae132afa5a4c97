/*
 * Subclasses the Xamarin.Forms CheckBox as a compiled XAML control whose constructor loads its
 * markup through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Checkbox : CheckBox
    {
        public Checkbox()
        {
            InitializeComponent();
        }
    }
}
