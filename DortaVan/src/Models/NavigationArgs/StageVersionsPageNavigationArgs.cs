/*
 * Arguments for the stage versions page: the stage type, the continuous flasher command to use and
 * a custom code version string, all fixed at construction.
 */
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Models.NavigationArgs
{
    public class StageVersionsPageNavigationArgs
    {
        public StageType StageType { get; }
        public IContinousFlasherCommand FlasherCommand { get; }
        public string CustomCodeVersion { get; }

        public StageVersionsPageNavigationArgs(StageType stageType, IContinousFlasherCommand flasherCommand, string customCodeVersion)
        {
            StageType = stageType;
            CustomCodeVersion = customCodeVersion;
            FlasherCommand = flasherCommand;
        }
    }
}
