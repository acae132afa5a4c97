/*
 * Gives a binding the result of checking a logger alert type against the two range types,
 * OutsideRange and InsideRange, for use as a visibility value.
 */
namespace DortaVan.Views.Logger.Converters
{
    using System;
    using System.Globalization;
    using Ecu.Common.Extensions;
    using Ecu.Logger.Configuration.User.Storage;
    using Xamarin.Forms;

    public class LoggerAlertTypeToArgumentVisibilityConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // The value is unboxed directly, so the bound property must be a LoggerAlertType. The
            // boxed result of In is what the binding receives.
            return ((LoggerAlertType)value).In(LoggerAlertType.OutsideRange, LoggerAlertType.InsideRange);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // One-way only.
            throw new NotImplementedException();
        }
    }
}
