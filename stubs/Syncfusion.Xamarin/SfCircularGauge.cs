// Stands in for Syncfusion.SfGauge.XForms' SfCircularGauge, Header, Scale and pointers: the headers are
// Xamarin.Forms labels stacked in the gauge; scales and pointers hold their bound values.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfGauge.XForms
{
    public enum MarkerShape
    {
        Rectangle
    }

    public enum HorizontalHeaderPosition
    {
        Start,
        End
    }

    public class SfCircularGauge : ContentView
    {
        private readonly StackLayout _headers = new StackLayout();

        public SfCircularGauge()
        {
            Headers.CollectionChanged += (s, e) =>
            {
                _headers.Children.Clear();
                foreach (var header in Headers)
                {
                    _headers.Children.Add(header);
                }
            };
            Scales.CollectionChanged += (s, e) => PassBindingContext();
            Content = _headers;
        }

        public ObservableCollection<Header> Headers { get; } = new ObservableCollection<Header>();

        public ObservableCollection<Scale> Scales { get; } = new ObservableCollection<Scale>();

        public bool IsCenterAligned { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext();
        }

        private void PassBindingContext()
        {
            foreach (var scale in Scales)
            {
                SetInheritedBindingContext(scale, BindingContext);
            }
        }
    }

    /// <summary>A text on the gauge: TextSize and ForegroundColor are the label's font size and text colour.</summary>
    public class Header : Label
    {
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(double), typeof(Header), -1d,
            propertyChanged: (b, o, n) => ((Header)b).FontSize = (double)n);
        public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(Header), Color.Default,
            propertyChanged: (b, o, n) => ((Header)b).TextColor = (Color)n);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Point), typeof(Header), Point.Zero);

        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        public Color ForegroundColor
        {
            get => (Color)GetValue(ForegroundColorProperty);
            set => SetValue(ForegroundColorProperty, value);
        }

        /// <summary>Where the header stands, as fractions of the gauge's width and height.</summary>
        public Point Position
        {
            get => (Point)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public HorizontalHeaderPosition HorizontalHeaderPosition { get; set; }
    }

    public class Scale : BindableObject
    {
        public static readonly BindableProperty StartValueProperty = BindableProperty.Create(nameof(StartValue), typeof(double), typeof(Scale), 0d);
        public static readonly BindableProperty EndValueProperty = BindableProperty.Create(nameof(EndValue), typeof(double), typeof(Scale), 100d);
        public static readonly BindableProperty LabelOffsetProperty = BindableProperty.Create(nameof(LabelOffset), typeof(double), typeof(Scale), 0d);
        public static readonly BindableProperty PointersProperty = BindableProperty.Create(nameof(Pointers), typeof(ObservableCollection<Pointer>), typeof(Scale),
            propertyChanged: (b, o, n) => ((Scale)b).PassBindingContext());

        public double StartValue
        {
            get => (double)GetValue(StartValueProperty);
            set => SetValue(StartValueProperty, value);
        }

        public double EndValue
        {
            get => (double)GetValue(EndValueProperty);
            set => SetValue(EndValueProperty, value);
        }

        public double LabelOffset
        {
            get => (double)GetValue(LabelOffsetProperty);
            set => SetValue(LabelOffsetProperty, value);
        }

        /// <summary>The pointers take the scale's binding context.</summary>
        public ObservableCollection<Pointer> Pointers
        {
            get => (ObservableCollection<Pointer>)GetValue(PointersProperty);
            set => SetValue(PointersProperty, value);
        }

        public double StartAngle { get; set; }

        public double SweepAngle { get; set; }

        public bool ShowLabels { get; set; }

        public bool ShowTicks { get; set; }

        public Color LabelColor { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext();
        }

        private void PassBindingContext()
        {
            if (Pointers == null)
            {
                return;
            }

            foreach (var pointer in Pointers)
            {
                SetInheritedBindingContext(pointer, BindingContext);
            }
        }
    }

    public abstract class Pointer : BindableObject
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(Pointer), 0d);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool EnableAnimation { get; set; }

        public Color Color { get; set; }

        public double Offset { get; set; }
    }

    public class RangePointer : Pointer
    {
        public static readonly BindableProperty RangeStartProperty = BindableProperty.Create(nameof(RangeStart), typeof(double), typeof(RangePointer), 0d);

        public double RangeStart
        {
            get => (double)GetValue(RangeStartProperty);
            set => SetValue(RangeStartProperty, value);
        }

        public double Thickness { get; set; }
    }

    public class MarkerPointer : Pointer
    {
        public MarkerShape MarkerShape { get; set; }

        public double MarkerWidth { get; set; }

        public double MarkerHeight { get; set; }
    }
}
