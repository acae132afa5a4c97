/*
 * Formats a delay held in half-second steps: the raw value is halved and printed with one decimal,
 * so 25 becomes "12.5 s". The raw 0x18 is 24, which is 12.0 s, and it is labelled OEM on a second
 * line.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class IdleRpmTargetClutchDelayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            if (v == 0x18)
            {
                return "12.0 s\n(OEM)";
            }

            // ToString("0.0") uses the current culture, so the decimal separator can be a comma.
            return (v / 2.0).ToString("0.0") + " s";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
