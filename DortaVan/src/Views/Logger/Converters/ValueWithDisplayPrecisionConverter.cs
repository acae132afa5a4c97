/*
 * Formats a bound number rounded to a bound count of decimal places, optionally followed by a
 * unit, for display.
 */
namespace DortaVan.Views.Logger.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Xamarin.Forms;

    public class ValueWithDisplayPrecisionConverter : IMultiValueConverter
    {
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // Only the value and the precision are required; a missing or null unit still produces
            // text.
            if (values.Length < 2 || values.Take(2).Any(x => x is null))
            {
                return "";
            }

            var value = (double)values[0];
            var displayPrecision = (int)values[1];
            // Returns null when there is no third binding, and casting null to string is allowed.
            var unit = (string)values.ElementAtOrDefault(2);

            // For example, 3.14159 with precision 2 rounds to 3.14 before formatting. Math.Round
            // throws if the precision is below 0 or above 15.
            var result = Math.Round(value, displayPrecision).ToKiloFormat();
            // A unit "V" gives the formatted number, a space, then "V".
            if (!string.IsNullOrEmpty(unit))
            {
                result += " " + unit;
            }

            return result;
        }

        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture
        )
        {
            throw new NotImplementedException();
        }
    }
}
