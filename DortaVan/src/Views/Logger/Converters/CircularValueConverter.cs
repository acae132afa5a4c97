/*
 * Clamps a bound double into the range fixed at construction, returning the nearer bound for
 * values outside it; converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Views.Logger.Converters
{
    public class CircularValueConverter : IValueConverter
    {
        private readonly double _rangeStart;
        private readonly double _rangeEnd;

        public CircularValueConverter(double rangeStart, double rangeEnd)
        {
            _rangeStart = rangeStart;
            _rangeEnd = rangeEnd;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Requires a boxed double; null or other numeric types fail this cast.
            double newValue = (double) value;

            // For range 0 to 100: 150 gives 100, -5 gives 0, and 42 passes through.
            if (newValue > _rangeEnd)
            {
                return _rangeEnd;
            }

            if (newValue < _rangeStart)
            {
                return _rangeStart;
            }
            
            return newValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
