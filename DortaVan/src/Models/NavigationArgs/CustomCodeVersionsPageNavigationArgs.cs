/*
 * Arguments for the custom code versions page: the version overviews to show, the stage type and
 * the continuous flasher command to carry on with. All three are set once in the constructor, and
 * the list is stored as given, not copied.
 */
using System.Collections.Generic;
using DortaVan.CustomCode;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Models.NavigationArgs
{
    public class CustomCodeVersionsPageNavigationArgs
    {
        public List<CustomCodeOverview> CustomCodeVersions { get; }
        public StageType StageType { get; }
        public IContinousFlasherCommand FlasherCommand { get; }

        public CustomCodeVersionsPageNavigationArgs(List<CustomCodeOverview> customCodeVersions, StageType stageType, IContinousFlasherCommand flasherCommand)
        {
            CustomCodeVersions = customCodeVersions;
            StageType = stageType;
            FlasherCommand = flasherCommand;
        }
    }
}
