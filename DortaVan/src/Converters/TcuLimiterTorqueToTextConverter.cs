/*
 * Prints a TCU torque limit in newton-metres without scaling, so 600 reads "600 Nm". Exactly 750
 * is marked "(Default)". Unboxing a non-int throws, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class TcuLimiterTorqueToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var engineSpeed = (int)value;
            if (engineSpeed == 750)
            {
                return "750 Nm (Default)";
            }

            return $"{engineSpeed} Nm";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
