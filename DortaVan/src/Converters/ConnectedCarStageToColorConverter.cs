/*
 * Chooses a text colour for a car's stage from the application resources. Custom gets the accent
 * success colour, the four numbered stages get the primary success colour, and everything else,
 * including null, gets the warning colour. The value is unboxed as a nullable StageType, so null
 * is accepted where the other converters would throw.
 */
using DortaVan.Flasher.Services.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class ConnectedCarStageToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stage = (StageType?)value;

            if (stage.HasValue)
            {
                switch (stage.Value)
                {
                    case StageType.Custom:

                        return Application.Current.Resources["AccentSuccessTextColor"];

                    case StageType.Stage3:
                    case StageType.Stage1:
                    case StageType.Stage2:
                    case StageType.Stage2_5:

                        return Application.Current.Resources["PrimarySuccessTextColor"];
                }
            }

            // Null, Stock, None and any unlisted stage all fall through to the warning colour.
            return Application.Current.Resources["PrimaryWarningTextColor"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
