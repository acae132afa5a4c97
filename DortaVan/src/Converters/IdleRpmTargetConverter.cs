/*
 * Shows an idle RPM target by multiplying the raw value by 10, so 70 becomes "700 RPM". The raw
 * 0x42 is 66, which is 660 RPM, and it is shown with "(OEM)" on a second line.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class IdleRpmTargetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            if (v == 0x42)
            {
                return "660 RPM\n(OEM)";
            }

            return $"{v * 10} RPM";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
