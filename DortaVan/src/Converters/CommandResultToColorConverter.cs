/*
 * Maps a CommandResultType to one of three colours looked up by key in the application's resource
 * dictionary: Completed gets the success colour, Warning the warning colour and Error the
 * important colour. Any other value throws, and ConvertBack always throws, so the converter works
 * only in one-way bindings.
 */
using DortaVan.Flasher.Commands.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class CommandResultToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing null, or a boxed value of another type, throws here before the switch is
            // reached.
            var commandResult = (CommandResultType)value;

            switch (commandResult)
            {
                case CommandResultType.Completed:

                    return Application.Current.Resources["PrimarySuccessTextColor"];

                case CommandResultType.Warning:

                    return Application.Current.Resources["PrimaryWarningTextColor"];

                case CommandResultType.Error:

                    return Application.Current.Resources["PrimaryImportantTextColor"];

                default:

                    throw new NotImplementedException($"{commandResult} doesnt have assigned color");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
