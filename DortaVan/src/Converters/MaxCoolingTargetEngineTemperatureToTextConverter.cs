/*
 * Shows an engine temperature target in degrees Celsius without scaling, so 105 becomes "105°C".
 * Only the value 110 gets the "(OEM)" suffix. A non-int value throws on unboxing, and ConvertBack
 * always throws.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class MaxCoolingTargetEngineTemperatureToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            if (v == 110)
            {
                return "110°C (OEM)";
            }

            return $"{v}°C";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
