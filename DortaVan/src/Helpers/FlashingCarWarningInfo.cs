using System.Collections.Generic;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;

namespace DortaVan.Helpers
{
    /// <summary>
    /// The notes the warning page lists before a flash starts.
    /// </summary>
    public static class FlashingCarWarningInfo
    {
        /// <summary>The general notes; an activation also unlocks the ECU.</summary>
        public static IEnumerable<string> GetWarningInfos(StageType stage)
        {
            var infos = new List<string> { AppResources.FlashingCarWarning_General };
            if (stage == StageType.Activated)
            {
                infos.Add(AppResources.FlashingCarWarning_Unlock);
            }
            return infos;
        }

        public static IEnumerable<string> GetWarningInfosForRestore() =>
            new List<string> { AppResources.FlashingCarWarning_General, AppResources.FlashingCarWarning_RestoreBackup };
    }
}
