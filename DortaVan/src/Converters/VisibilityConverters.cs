using System;
using System.Collections;
using System.Globalization;
using DortaVan.Localization.Resources;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    /// <summary>Visible when the text is not empty.</summary>
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Visible when there is a text at all (an empty one counts).</summary>
    public class StringNullabilityToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Visible when the collection has an item.</summary>
    public class CollectionToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is IEnumerable items && items.GetEnumerator().MoveNext();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Visible when the gear's torque is the "No Limit" marker (TorqueByGearToTextConverter).</summary>
    public class TorqueByGearNoLimitVisibilityConverter : IValueConverter
    {
        public const int NoLimit = 1001;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => System.Convert.ToInt32(value) == NoLimit;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class TorqueByGearNoLimitInverseVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => System.Convert.ToInt32(value) != TorqueByGearNoLimitVisibilityConverter.NoLimit;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Visible when the chosen burble style is the one the converter stands for.</summary>
    public class BurbleAggressionStyleConverter : IValueConverter
    {
        private readonly Func<string> _style;
        private readonly bool _match;

        // The styles are the texts of the view model's style list, read at conversion time.
        protected BurbleAggressionStyleConverter(Func<string> style, bool match = true)
        {
            _style = style;
            _match = match;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as string == _style()) == _match;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class BurbleAggressionStyle1Converter : BurbleAggressionStyleConverter { public BurbleAggressionStyle1Converter() : base(() => AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_1) { } }
    public class BurbleAggressionStyle2Converter : BurbleAggressionStyleConverter { public BurbleAggressionStyle2Converter() : base(() => AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_2) { } }
    public class BurbleAggressionStyle3Converter : BurbleAggressionStyleConverter { public BurbleAggressionStyle3Converter() : base(() => AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_3) { } }
    public class BurbleAggressionStyleOffConverter : BurbleAggressionStyleConverter { public BurbleAggressionStyleOffConverter() : base(() => AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_Off) { } }
    public class BurbleAggressionStyleOffInvertedConverter : BurbleAggressionStyleConverter { public BurbleAggressionStyleOffInvertedConverter() : base(() => AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_Off, false) { } }
}
