/*
 * Picks the localized label for one argument input of a logger alert in a Xamarin.Forms binding.
 * The converter parameter says which argument is meant and only matters for the two range types.
 */
namespace DortaVan.Views.Logger.Converters
{
    using System;
    using System.Globalization;
    using Ecu.Logger.Configuration.User.Storage;
    using Localization.Resources;
    using Xamarin.Forms;

    public class LoggerAlertTypeToArgumentNameConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            var type = (LoggerAlertType)value;
            var param = (string)parameter;
            // Above, Below and Equals ignore the parameter and get the single value label.
            // OutsideRange and InsideRange need "0" for Min or "1" for Max. Any other parameter or
            // alert type throws, so InsideRange with parameter "2" fails.
            var result = type switch
            {
                LoggerAlertType.Above or LoggerAlertType.Below or LoggerAlertType.Equals
                    => AppResources.LoggerAlertType_ArgumentName_Value,
                LoggerAlertType.OutsideRange or LoggerAlertType.InsideRange
                    when param == "0" => AppResources.LoggerAlertType_ArgumentName_Min,
                LoggerAlertType.OutsideRange or LoggerAlertType.InsideRange
                    when param == "1" => AppResources.LoggerAlertType_ArgumentName_Max,
                _ => throw new InvalidOperationException("Not supported alert type")
            };

            return result;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // One-way only; a two-way binding will throw here.
            throw new NotImplementedException();
        }
    }
}
