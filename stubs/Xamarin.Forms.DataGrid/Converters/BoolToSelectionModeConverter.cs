// Stands in for Xamarin.Forms.DataGrid.Converters' BoolToSelectionModeConverter: SelectionEnabled to the rows' selection mode.
using System;
using System.Globalization;

namespace Xamarin.Forms.DataGrid.Converters
{
    public class BoolToSelectionModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is true ? ListViewSelectionMode.Single : ListViewSelectionMode.None;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is ListViewSelectionMode mode && mode != ListViewSelectionMode.None;
    }
}
