/*
 * Gives the localized label for a command result: AppResources.Success, Warning or Error for
 * Completed, Warning and Error. The culture argument is not used. Any other value throws, as does
 * ConvertBack.
 */
using DortaVan.Flasher.Commands.Models;
using DortaVan.Localization.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    internal class CommandResultToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws here when it is unboxed.
            var commandResult = (CommandResultType)value;

            switch (commandResult)
            {
                case CommandResultType.Completed:

                    return AppResources.Success;

                case CommandResultType.Warning:

                    return AppResources.Warning;

                case CommandResultType.Error:

                    return AppResources.Error;

                default:

                    throw new NotImplementedException($"{commandResult} doesnt have assigned text");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
