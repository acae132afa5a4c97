/*
 * Scales a raw torque gauge value by 5 × 8, half the factor of the Nm and lb-ft gauges, so a raw 6
 * reads "240 kgm".
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class TorqueGauge_kgm_ToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            return $"{v * 5 * 8} kgm";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
