/*
 * Wraps a radio button and label declared in XAML in a Grid, exposing Text and IsChecked as
 * two-way bindable properties. Property-changed callbacks push new values into the inner controls,
 * the radio's checked handler copies its state back to IsChecked, and the tap handler checks the
 * radio.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomRadioButton : Grid
    {
        /// <summary>
        /// The default "-" is what the label shows until Text is set; each change reaches lbText
        /// through the callback.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text", returnType: typeof(string), declaringType: typeof(CustomRadioButton), defaultValue: "-", propertyChanged: OnTextPropertyChanged, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create("IsChecked", typeof(bool), typeof(CustomRadioButton), false, BindingMode.TwoWay, null, OnIsCheckedPropertyChanged);
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
        public CustomRadioButton()
        {
            InitializeComponent();
        }

        private static void OnIsCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomRadioButton)bindable;
            // When rbChecked_Checked echoes this value back, IsChecked is set to the same value,
            // so the round trip stops there.
            control.rbChecked.IsChecked = (bool)newValue;
        }

        private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomRadioButton)bindable;
            // A null Text leaves the label text null rather than the default.
            control.lbText.Text = newValue?.ToString();
        }
        private void rbChecked_Checked(object sender, EventArgs e)
        {
            IsChecked = rbChecked.IsChecked;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // This only ever checks, so unchecking must come from the radio itself or from
            // IsChecked.
            rbChecked.IsChecked = true;
        }
    }
}
