// Stands in for Plugin.InputKit's RadioButton (Shared.Controls) and Android Config.Init: a Xamarin.Forms radio
// button that raises Checked whenever IsChecked changes.
using System;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : Xamarin.Forms.RadioButton
    {
        public static readonly BindableProperty CircleColorProperty = BindableProperty.Create(nameof(CircleColor), typeof(Color), typeof(RadioButton), Color.Default);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(RadioButton), Color.Default);

        public RadioButton()
        {
            CheckedChanged += (s, e) => Checked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Checked;

        public Color CircleColor
        {
            get => (Color)GetValue(CircleColorProperty);
            set => SetValue(CircleColorProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}

namespace Plugin.InputKit.Platforms.Droid
{
    public static class Config
    {
        /// <summary>
        /// Android's start-up call (DortaVan.Droid passes its activity and bundle). The controls are Xamarin.Forms
        /// views here, so there is no platform part to set up.
        /// </summary>
        public static void Init(object activity, object bundle)
        {
        }
    }
}
