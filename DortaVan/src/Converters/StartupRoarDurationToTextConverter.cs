/*
 * Shows a startup roar duration in tenths of a second by multiplying the raw int by 0.1, so a raw
 * 20 reads "2 s". The raw 0x0B, which is 11, reads "OEM".
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class StartupRoarDurationToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            if (v == 0x0B)
            {
                return "OEM";
            }

            return $"{v * 0.1} s";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
