/*
 * Shifts a bound double down by a fixed offset of circular1thMax divided by 2.5 and never returns
 * less than the configured minimum; converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Views.Logger.Converters
{
    public class CircularValuePrimaryLineRangeStartConverter : IValueConverter
    {
        private readonly double _circularMinValue;
        private readonly double _circular1ThMax;

        public CircularValuePrimaryLineRangeStartConverter(double circularMinValue, double circular1thMax)
        {
            _circularMinValue = circularMinValue;
            _circular1ThMax = circular1thMax;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With circular1thMax 100 the offset is 40: value 70 gives 30, while value 30 gives
            // -10, which is raised to the minimum.
            double newValue = (double) value - (_circular1ThMax/2.5);
            return Math.Max(_circularMinValue, newValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
