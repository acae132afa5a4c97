using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.Models;
using DortaVan.Helpers;
using System.Collections.Generic;

namespace DortaVan.Models.NavigationArgs
{
    /// <summary>
    /// Holds everything the flashing page needs to start and show warnings.
    /// </summary>
    public class FlashingCarPageNavigationArgs
    {
        public IContinousFlasherCommand ContinousCommand { get; set; }
        public IEnumerable<string> WarningInfos { get; set; }
        public CustomOptionsUserConfiguration Options { get; set; }

        public FlashingCarPageNavigationArgs()
        {
            // Defaults to the warning texts for a stage flash (Stage1). Callers can replace them after
            // construction.
            WarningInfos = FlashingCarWarningInfo.GetWarningInfos(StageType.Stage1);
        }
    }
}
