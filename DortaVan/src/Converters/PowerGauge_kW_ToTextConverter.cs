/*
 * Scales a raw power value by 10 × 8 and appends "kW", so a raw 3 shows as "240 kW". The converter
 * works one way only, and ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class PowerGauge_kW_ToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var power_kW = (int)value;
            return $"{power_kW * 10 * 8} kW";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
