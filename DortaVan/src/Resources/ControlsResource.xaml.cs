/*
 * Code-behind for a build-time compiled XAML resource dictionary, whose constructor fills it from
 * the paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DortaVan.Views.Controls;
using Syncfusion.XForms.TabView;
using Syncfusion.XForms.Buttons;
using Plugin.InputKit.Shared.Controls;
using LineBreakMode = Xamarin.Forms.LineBreakMode;

namespace DortaVan.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlsResource : ResourceDictionary
    {
        public ControlsResource()
        {
            // Loads the XAML-declared entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
