using Xamarin.Forms;

namespace DortaVan.Views.Controls
{
    /// <summary>
    /// A ring filled by Value (0 to 100); the platform renderer draws it.
    /// </summary>
    public class ProgressRing : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(ProgressRing), 0d,
            propertyChanged: (b, o, n) => b.SetValue(ProgressProperty, (double)n / 100d));
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressRing), 0d);
        public static readonly BindableProperty RingThicknessProperty = BindableProperty.Create(nameof(RingThickness), typeof(double), typeof(ProgressRing), 5d);
        public static readonly BindableProperty RingBaseColorProperty = BindableProperty.Create(nameof(RingBaseColor), typeof(Color), typeof(ProgressRing), Color.Gray);
        public static readonly BindableProperty RingProgressColorProperty = BindableProperty.Create(nameof(RingProgressColor), typeof(Color), typeof(ProgressRing), Color.Accent);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ProgressRing), Color.Transparent);
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(ProgressRing), 0d);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>The filled part, 0 to 1 (Value / 100).</summary>
        public double Progress => (double)GetValue(ProgressProperty);

        public double RingThickness
        {
            get => (double)GetValue(RingThicknessProperty);
            set => SetValue(RingThicknessProperty, value);
        }

        public Color RingBaseColor
        {
            get => (Color)GetValue(RingBaseColorProperty);
            set => SetValue(RingBaseColorProperty, value);
        }

        public Color RingProgressColor
        {
            get => (Color)GetValue(RingProgressColorProperty);
            set => SetValue(RingProgressColorProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }
    }
}
