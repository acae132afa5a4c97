/*
 * Prints an intercooler coolant flow target in litres per hour without scaling, so 1200 becomes
 * "1200 L/h". Exactly 1500 is tagged "(OEM)". The value must be a boxed int, and the converter
 * cannot convert back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class MaxCoolingTargetIntercoolerCoolantVolumeFlowToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var intercoolerCoolantVolumeFlow = (int)value;

            if (intercoolerCoolantVolumeFlow == 1500)
            {
                return "1500 L/h (OEM)";
            }

            return $"{intercoolerCoolantVolumeFlow} L/h";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
