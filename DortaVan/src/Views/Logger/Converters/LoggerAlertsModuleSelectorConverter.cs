/*
 * Selects a single alerts module view model from a bound collection, using the converter parameter
 * as its position.
 */
using DortaVan.ViewModels.Logger;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace DortaVan.Views.Logger.Converters
{
    public class LoggerAlertsModuleSelectorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing precedes the type check, so a bad parameter throws even for an unexpected
            // value.
            int i = int.Parse((string)parameter);

            // Other collection types return null.
            if (value is ObservableCollection<LoggerAlertsModuleViewModel> items)
            {
                return items.ElementAtOrDefault(i);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
