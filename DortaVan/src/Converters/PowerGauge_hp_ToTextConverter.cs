/*
 * Prints a power reading as horsepower by multiplying the raw int by 80 (10 × 8), so a raw 5 shows
 * as "400 hp". There is no OEM case.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class PowerGauge_hp_ToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            return $"{v * 10 * 8} hp";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
