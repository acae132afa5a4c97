/*
 * Extends the Xamarin.Forms ProgressBar with three one-way bindable properties: a foreground
 * progress colour, a base colour and a half-size flag. Each has a default and a CLR wrapper that
 * reads and writes the bindable store, so XAML styles and bindings can set them.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassicProgressBar : ProgressBar
    {

        /// <summary>
        /// The default applies until a value is set or bound; OneWay carries source changes into
        /// this control but never back to the source.
        /// </summary>
        public static readonly BindableProperty ForegroundProgressColorProperty = BindableProperty.Create("ForegroundProgressColor", typeof(Color), typeof(ProgressRing), Color.FromRgb(234, 105, 92), BindingMode.OneWay);

        public static readonly BindableProperty BaseColorProperty = BindableProperty.Create("BaseColor", typeof(Color), typeof(ProgressRing), Color.FromRgb(46, 60, 76), BindingMode.OneWay);

        /// <summary>
        /// Defaults to true, so half-size mode stays on unless a caller sets it to false.
        /// </summary>
        public static readonly BindableProperty HalfSizeModeProperty = BindableProperty.Create("HalfSizeMode", typeof(bool), typeof(ProgressRing), true, BindingMode.OneWay);

        public Color ForegroundProgressColor
        {
            get
            {
                // GetValue returns object, so this cast depends on the property having been
                // created with typeof(Color).
                return (Color)GetValue(ForegroundProgressColorProperty);
            }
            set
            {
                SetValue(ForegroundProgressColorProperty, value);
            }
        }

        public Color BaseColor
        {
            get
            {
                return (Color)GetValue(BaseColorProperty);
            }
            set
            {
                SetValue(BaseColorProperty, value);
            }
        }
        public bool HalfSizeMode
        {
            get
            {
                return (bool)GetValue(HalfSizeModeProperty);
            }
            set
            {
                // Writing through SetValue rather than a field lets bindings and change
                // notifications see the new value.
                SetValue(HalfSizeModeProperty, value);
            }
        }
    }
}
