/*
 * Formats a fixed fraction of a min-max span as display text. The bound values supply min, max and
 * decimal places, in that order, and the parameter picks the fraction.
 */
namespace DortaVan.Views.Logger.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Xamarin.Forms;

    public class MinMaxPercentileConverter : IMultiValueConverter
    {
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // Shows an empty string until all three bindings deliver non-null values.
            if (values.Length < 3 || values.Any(x => x is null))
            {
                return "";
            }

            // Only these four strings are accepted; anything else throws.
            var percentile = parameter switch
            {
                "0.2" => 0.2d,
                "0.4" => 0.4d,
                "0.6" => 0.6d,
                "0.8" => 0.8d,
                _ => throw new InvalidOperationException()
            };
            var min = (double)values[0];
            var max = (double)values[1];
            var displayPrecision = (int)values[2];
            // Only the span is scaled, not offset by min. For example, min 10, max 60, parameter
            // "0.4" and precision 1 give (60 - 10) * 0.4 = 20.0.
            var percentileValue = Math.Round((max - min) * percentile, displayPrecision);
            return percentileValue.ToKiloFormat();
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
