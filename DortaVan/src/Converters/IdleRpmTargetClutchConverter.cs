/*
 * Formats an idle RPM target by multiplying the raw value by 10, so a raw 75 shows as "750 RPM".
 * The raw 0x48 is 72, which is 720 RPM, and it gets a second line marking it as OEM.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class IdleRpmTargetClutchConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            if (v == 0x48)
            {
                return "720 RPM\n(OEM)";
            }

            return $"{v * 10} RPM";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
