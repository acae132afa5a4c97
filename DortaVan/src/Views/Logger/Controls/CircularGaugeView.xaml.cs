/*
 * Builds the fixed set of gauge pointers for a circular gauge. There are two background arcs
 * spanning 0 to 120, two arcs whose end follows "CircularValue" through a converter, and nine tick
 * markers. A marker and three arcs sit at the raw value, and the arcs' start comes from a second
 * converter. The constructor calls InitializeComponent and then swaps the bindable Pointers
 * collection for one filled from the CreatePointers iterator. Dispose empties the collection and
 * then sets it to null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Syncfusion.SfGauge.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircularGaugeView : ContentView, IDisposable
    {
        /// <summary>
        /// A single static instance is shared by every gauge. Only the two value arcs use it to
        /// convert "CircularValue" before it becomes their end value.
        /// </summary>
        private static readonly IValueConverter CircularValueConverter = new Converters.CircularValueConverter(0, 120);
        /// <summary>
        /// A single static instance is shared by every gauge. The three line arcs use it to derive
        /// their RangeStart from "CircularValue".
        /// </summary>
        private static readonly IValueConverter CircularValuePrimaryLineRangeStartConverter = new Converters.CircularValuePrimaryLineRangeStartConverter(0, 3);

        /// <summary>
        /// The default collection object is created once and shared by every instance that never
        /// sets Pointers, which is why the constructor always assigns a fresh one.
        /// </summary>
        public static readonly BindableProperty PointersProperty =
            BindableProperty.Create(nameof(Pointers), typeof(ObservableCollection<Pointer>),
                typeof(CircularGaugeView), new ObservableCollection<Pointer>(), BindingMode.OneWay);

        public CircularGaugeView()
        {
            InitializeComponent();
            // Every resource key read during enumeration must exist in
            // Application.Current.Resources and hold a Color. Otherwise the lookup or cast throws
            // here, in the constructor.
            Pointers = new ObservableCollection<Pointer>(CreatePointers());
        }

        public ObservableCollection<Pointer> Pointers
        {
            get => (ObservableCollection<Pointer>) GetValue(PointersProperty);
            set => SetValue(PointersProperty, value);
        }

        public void Dispose()
        {
            // Clear runs before the null assignment, so anyone observing the collection sees it
            // emptied. After Dispose, Pointers is null and must not be enumerated.
            Pointers?.Clear();
            Pointers = null;
        }

        private static IEnumerable<Pointer> CreatePointers()
        {
            // RangeStart 120 and Value 0 cover the whole 0–120 span as a background ring on the
            // outer offset.
            yield return new RangePointer
            {
                EnableAnimation = false,
                Value = 0,
                RangeStart = 120,
                Color = (Color) Application.Current.Resources["GaugeScalePrimaryColor"],
                Offset = 0.92,
                Thickness = 8,
            };
            
            // This covers the same full span as the previous arc, but on the inner offset with a
            // thicker stroke.
            yield return new RangePointer
            {
                EnableAnimation = false,
                RangeStart = 0,
                Value = 120,
                Color = (Color) Application.Current.Resources["GaugeScaleAccentColor"],
                Offset = 0.83,
                Thickness = 10,
            };
            
            var valuePrimaryPointer = new RangePointer
            {
                EnableAnimation = false,
            };
            // Value is bound through CircularValueConverter while RangeStart stays 0. The arc
            // therefore grows from the scale start to the converted value.
            valuePrimaryPointer.SetBinding(Pointer.ValueProperty, "CircularValue", BindingMode.OneWay,
                CircularValueConverter);
            valuePrimaryPointer.RangeStart = 0;
            valuePrimaryPointer.Color = (Color) Application.Current.Resources["GaugeValuePrimaryColor"];
            valuePrimaryPointer.Offset = 0.92;
            valuePrimaryPointer.Thickness = 8;
            yield return valuePrimaryPointer;
            
            var valueAccentPointer = new RangePointer
            {
                EnableAnimation = false,
            };
            // This mirrors the previous arc on the inner 0.83 ring, using the same converter.
            valueAccentPointer.SetBinding(Pointer.ValueProperty, "CircularValue", BindingMode.OneWay,
                CircularValueConverter);
            valueAccentPointer.RangeStart = 0;
            valueAccentPointer.Color = (Color) Application.Current.Resources["GaugeValueAccentColor"];
            valueAccentPointer.Offset = 0.83;
            valueAccentPointer.Thickness = 10;
            yield return valueAccentPointer;
            
            // With i from 1 to 9, the values are 12, 24, …, 108. That gives nine ticks, with none
            // at 0 or 120.
            for (var i = 1; i < 10; i++)
            {
                yield return new MarkerPointer
                {
                    MarkerShape = MarkerShape.Rectangle,
                    EnableAnimation = false,
                    Value = 12 * i,
                    Color = (Color) Application.Current.Resources["PrimaryAccentColor"],
                    Offset = 0.92,
                    MarkerWidth = 2,
                    MarkerHeight = 16,
                };
            }

            var valueMarkerPointer = new MarkerPointer
            {
                EnableAnimation = ShouldEnableAnimation(),
                Color = (Color) Application.Current.Resources["GaugeValueLinePrimaryColor"],
            };
            // Unlike the arcs, this binding has no converter and no explicit mode, so the marker
            // sits at the raw "CircularValue".
            valueMarkerPointer.SetBinding(Pointer.ValueProperty, "CircularValue");
            valueMarkerPointer.Offset = 0.92;
            yield return valueMarkerPointer;

            var linePrimaryPointer = new RangePointer
            {
                EnableAnimation = ShouldEnableAnimation(),
            };
            linePrimaryPointer.SetBinding(Pointer.ValueProperty, "CircularValue", BindingMode.OneWay);
            // The end is the raw value, while the start is the converted value. Each line arc
            // therefore spans from the converter's result to the current value.
            linePrimaryPointer.SetBinding(RangePointer.RangeStartProperty, "CircularValue",
                BindingMode.OneWay, CircularValuePrimaryLineRangeStartConverter);
            linePrimaryPointer.Color = (Color) Application.Current.Resources["GaugeValueLinePrimaryColor"];
            linePrimaryPointer.Offset = 0.92;
            linePrimaryPointer.Thickness = 15;
            yield return linePrimaryPointer;

            var lineAccentPointer = new RangePointer
            {
                EnableAnimation = ShouldEnableAnimation(),
            };
            lineAccentPointer.SetBinding(Pointer.ValueProperty, "CircularValue", BindingMode.OneWay);
            lineAccentPointer.SetBinding(RangePointer.RangeStartProperty, "CircularValue",
                BindingMode.OneWay, CircularValuePrimaryLineRangeStartConverter);
            lineAccentPointer.Color = (Color) Application.Current.Resources["GaugeValueLineAccentColor"];
            lineAccentPointer.Offset = 0.83;
            lineAccentPointer.Thickness = 15;
            yield return lineAccentPointer;

            var lineStartPointer = new RangePointer
            {
                EnableAnimation = ShouldEnableAnimation(),
            };
            lineStartPointer.SetBinding(Pointer.ValueProperty, "CircularValue", BindingMode.OneWay);
            lineStartPointer.SetBinding(RangePointer.RangeStartProperty, "CircularValue",
                BindingMode.OneWay, CircularValuePrimaryLineRangeStartConverter);
            lineStartPointer.Color = (Color) Application.Current.Resources["GaugeValueLineStartColor"];
            // This third line arc sits at offset 0.65, inside both rings.
            lineStartPointer.Offset = 0.65;
            lineStartPointer.Thickness = 15;
            yield return lineStartPointer;
        }

        /// <summary>
        /// This always returns false, so the pointers that call it end up with animation disabled,
        /// like the rest.
        /// </summary>
        private static bool ShouldEnableAnimation()
        {
            return false;
        }
    }
}
