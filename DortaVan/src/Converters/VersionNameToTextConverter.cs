/*
 * Maps a map version code to its localized fuel label. Octane codes in either the RON or the OCT
 * spelling share one label per grade, the E30, E50 and E85 codes get their own labels, and any
 * other code passes through unchanged. The logic sits in a public static Convert that other code
 * can call directly. The IValueConverter overload only forwards to it and ignores the target type,
 * parameter and culture.
 */
using DortaVan.Localization.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class VersionNameToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value);
        }

        public static string Convert(object value)
        {
            // A non-string value becomes null here and reaches the default case, where the direct
            // string cast throws InvalidCastException. A null value returns null.
            var versionCode = value as string;
            string text;

            switch (versionCode)
            {
                // Matching is exact and case-sensitive, so "95ron" or " 95RON" falls to the
                // default case and is shown as given.
                case "89RON":
                case "89OCT":

                    text = AppResources.Map_Version_89;
                    break;

                case "91RON":
                case "91OCT":

                    text = AppResources.Map_Version_91;
                    break;

                case "95RON":
                case "95OCT":

                    text = AppResources.Map_Version_95;
                    break;

                case "98RON":
                case "98OCT":

                    text = AppResources.Map_Version_98;
                    break;

                case "100RON":
                case "100OCT":

                    text = AppResources.Map_Version_100;
                    break;

                case "102RON":
                case "102OCT":

                    text = AppResources.Map_Version_102;
                    break;

                case "E30":

                    text = AppResources.Map_Version_E30;
                    break;

                case "E50":

                    text = AppResources.Map_Version_E50;
                    break;

                case "E85":

                    text = AppResources.Map_Version_E85;
                    break;

                default:

                    text = (string)value;
                    break;
            }

            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
