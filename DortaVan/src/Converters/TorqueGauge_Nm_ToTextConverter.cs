/*
 * Scales a raw torque gauge value by 10 × 8 and appends "Nm", so a raw 6 reads "480 Nm". The
 * converter works one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class TorqueGauge_Nm_ToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            return $"{v * 10 * 8} Nm";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
