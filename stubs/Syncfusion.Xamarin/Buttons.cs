// Stands in for Syncfusion.XForms.Buttons' SfButton, ToggleButton, SfRadioButton and SfRadioGroup, built on
// Xamarin.Forms' Button, RadioButton and StackLayout.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
    }

    /// <summary>A Xamarin.Forms radio button whose Text is its content.</summary>
    public class ToggleButton : RadioButton
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ToggleButton),
            propertyChanged: (b, o, n) => ((ToggleButton)b).Content = n);
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(ToggleButton), Color.Default);
        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(ToggleButton), Color.Default);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color CheckedColor
        {
            get => (Color)GetValue(CheckedColorProperty);
            set => SetValue(CheckedColorProperty, value);
        }

        public Color UncheckedColor
        {
            get => (Color)GetValue(UncheckedColorProperty);
            set => SetValue(UncheckedColorProperty, value);
        }
    }

    public class SfRadioButton : ToggleButton
    {
    }

    /// <summary>Checking one radio button of the group clears the others (Xamarin.Forms groups the radio buttons of one parent).</summary>
    public class SfRadioGroup : StackLayout
    {
    }
}
