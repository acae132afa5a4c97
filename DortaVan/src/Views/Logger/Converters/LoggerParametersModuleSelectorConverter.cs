/*
 * Selects one module view model from a bound collection by position. The converter parameter holds
 * the zero-based index as a string.
 */
namespace DortaVan.Views.Logger.Converters
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using ViewModels.Logger;
    using Xamarin.Forms;

    public class LoggerParametersModuleSelectorConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // Parsing runs before the null check, so a missing or non-numeric parameter throws
            // even when nothing is bound yet.
            var index = int.Parse((string)parameter);
            // The as cast turns any other collection type into null, which yields null rather than
            // an exception.
            var modules = value as ObservableCollection<LoggerParametersModuleViewModel>;
            if (modules is null)
            {
                return null;
            }

            // An index past the end gives null; for example, parameter "2" on a two-module
            // collection.
            return modules.ElementAtOrDefault(index);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            throw new NotImplementedException();
        }
    }
}
