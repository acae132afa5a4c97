/*
 * Code-behind for a side-menu cell whose content InitializeComponent loads from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuViewCell : ViewCell
    {
        public SideMenuViewCell()
        {
            InitializeComponent();
        }
    }
}
