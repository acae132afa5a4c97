/*
 * Turns a stored valet speed step into km/h as step × 5 + 5, so 0 reads "5 km/h" and 9 reads "50
 * km/h". The converter works one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class ValetMaxVehicleSpeedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var vehicleSpeed = (int)value;
            var actualVehicleSpeed = (vehicleSpeed * 5) + 5;
            return $"{actualVehicleSpeed} km/h";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
