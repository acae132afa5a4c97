/*
 * Scales a raw torque gauge value by 10 × 8 and appends "lb-ft", so a raw 6 reads "480 lb-ft".
 * ConvertBack throws.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class TorqueGauge_lbft_ToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            return $"{v * 10 * 8} lb-ft";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
