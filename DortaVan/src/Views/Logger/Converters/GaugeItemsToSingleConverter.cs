/*
 * Picks one gauge view model out of a bound collection by the index given as the converter
 * parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using DortaVan.ViewModels.Logger;
using Xamarin.Forms;

namespace DortaVan.Views.Logger.Converters
{
    public class GaugeItemsToSingleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be an integer string; null or non-numeric text makes int.Parse
            // throw.
            int i = int.Parse((string) parameter);

            if (value is ObservableCollection<GaugeItemViewModel> items)
            {
                // Out-of-range or negative indexes yield null.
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
