using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    /// <summary>A number as text with a dot as decimal separator, and such a text back to the number.</summary>
    public class DecimalToInvariantCultureStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value == null ? null : System.Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture);

        /// <summary>A text that is no number leaves the bound value as it is.</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            decimal.TryParse(value as string, NumberStyles.Number, CultureInfo.InvariantCulture, out var number)
                ? System.Convert.ChangeType(number, Nullable.GetUnderlyingType(targetType) ?? targetType, CultureInfo.InvariantCulture)
                : Binding.DoNothing;
    }

    /// <summary>An integer as hex digits, e.g. 255 gives "0xFF".</summary>
    public class IntToHexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => $"0x{System.Convert.ToInt64(value):X}";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
