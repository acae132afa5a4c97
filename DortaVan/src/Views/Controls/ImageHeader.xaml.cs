/*
 * Shows a caption and an image as one header control, with both exposed as bindable properties.
 * Each property's change callback copies the new value onto the child elements lbText and img,
 * which InitializeComponent creates from the XAML.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageHeader
    {
        /// <summary>
        /// The "-" default does not raise the change callback, so the label keeps its XAML text
        /// until Text is first assigned.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string),
            typeof(ImageHeader), defaultValue: "-", defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnTextPropertyChanged);

        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource),
            typeof(ImageHeader), defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnSourcePropertyChanged);

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource Source
        {
            get => (ImageSource) GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public ImageHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null value sets the label text to null.
        /// </summary>
        private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ImageHeader) bindable).lbText.Text = newValue?.ToString();
        }

        /// <summary>
        /// A value that is not an ImageSource becomes null through the cast, which clears the
        /// image.
        /// </summary>
        private static void OnSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ImageHeader) bindable).img.Source = newValue as ImageSource;
        }
    }
}
