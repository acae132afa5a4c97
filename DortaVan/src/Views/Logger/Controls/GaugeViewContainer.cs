/*
 * Hosts a XAML-defined gauge layout and exposes a bindable FrameColor, transparent by default,
 * that the compiled XAML or its callers can set or bind.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GaugeViewContainer : ContentView
    {
        /// <summary>
        /// One-way mode means bound sources push values into FrameColor but changes made here don't
        /// flow back.
        /// </summary>
        public static readonly BindableProperty FrameColorProperty = BindableProperty.Create(
            propertyName: "FrameColor", 
            returnType: typeof(Color), 
            declaringType: typeof(GaugeViewContainer), 
            defaultValue: Color.Transparent, 
            defaultBindingMode: BindingMode.OneWay
            );
        public Color FrameColor
        {
            // Reads and writes go through the bindable property store, so values from bindings,
            // styles and direct assignment all land in the same place.
            get { return (Color)GetValue(FrameColorProperty); }
            set { SetValue(FrameColorProperty, value); }
        }

        public GaugeViewContainer()
        {
            // Builds the child elements from the compiled XAML.
            InitializeComponent();
        }
    }
}
