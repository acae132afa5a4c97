/*
 * Turns a StageType into the stage label shown to the user. Convert unboxes the value, and
 * GetStageText picks the matching localized AppResources string in upper case; None is shown as a
 * dash. Stock and Activated share the stock label. Any other stage throws
 * InvalidOperationException, and a null value throws when it is unboxed.
 */
using DortaVan.Localization.Resources;
using DortaVan.Flasher.Services.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class StageTypeToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stageType = (StageType)value;
            return GetStageText(stageType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string GetStageText(StageType stageType)
        {
            // The parameterless ToUpper uses the current culture, so the casing follows the device
            // language.
            var stageText = stageType switch
            {
                StageType.None => "-",
                StageType.Stage3 => AppResources.Stage_Super.ToUpper(),
                StageType.Custom => AppResources.Stage_CustomMap.ToUpper(),
                StageType.Stage1 => AppResources.Stage_Stage1.ToUpper(),
                StageType.Stage2 => AppResources.Stage_Stage2.ToUpper(),
                StageType.Stage2_5 => AppResources.Stage_Stage2_5.ToUpper(),
                StageType.Stock or StageType.Activated => AppResources.Stage_Stock.ToUpper(),
                _ => throw new InvalidOperationException($"Cannot convert {stageType} stage to text"),
            };

            return stageText;
        }
    }
}
