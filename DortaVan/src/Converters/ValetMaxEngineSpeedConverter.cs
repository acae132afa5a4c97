/*
 * Turns a stored valet engine-speed step into RPM as step × 100 + 1000, so 0 reads "1000 RPM" and
 * 25 reads "3500 RPM". The converter works one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class ValetMaxEngineSpeedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var engineSpeed = (int)value;
            var actualEngineSpeed = (engineSpeed * 100) + 1000;
            return $"{actualEngineSpeed} RPM";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
