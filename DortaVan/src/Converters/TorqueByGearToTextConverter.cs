/*
 * Prints a per-gear torque limit in newton-metres, so 450 reads "450 Nm". The value 1001 is shown
 * as "No Limit" instead of a number. The value must be a boxed int.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class TorqueByGearToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var torque = (int)value;
            if (torque == 1001)
            {
                return "No Limit";
            }

            return $"{torque} Nm";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
