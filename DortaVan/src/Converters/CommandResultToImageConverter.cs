/*
 * Turns a CommandResultType into an ImageSource. GetImageName picks a bundled file name for
 * Completed, Warning or Error, and Convert wraps that name with ImageSource.FromFile. Any other
 * result throws NotImplementedException from GetImageName, and ConvertBack always throws.
 */
using DortaVan.Flasher.Commands.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class CommandResultToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var commandResult = (CommandResultType)value;
            return ImageSource.FromFile(GetImageName(commandResult));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each of the three handled results has its own file, so a new enum member needs a case
        /// here or binding it throws.
        /// </summary>
        private string GetImageName(CommandResultType commandResult)
        {
            switch (commandResult)
            {
                case CommandResultType.Completed:

                    return "communicate60.png";

                case CommandResultType.Warning:

                    return "communicate260.png";

                case CommandResultType.Error:

                    return "communicate360.png";

                default:

                    throw new NotImplementedException($"{commandResult} doesnt have assigned icon");
            }
        }
    }
}
