/*
 * Shows a startup roar aggression setting as a percentage two below the raw value, so a raw 52
 * reads "50 %". A raw 1 reads "OEM" instead of a percentage.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace DortaVan.Converters
{
    public class StartupRoarAggressionToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = (int)value;
            if (v == 1)
            {
                return "OEM";
            }

            return $"{v - 2} %";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
