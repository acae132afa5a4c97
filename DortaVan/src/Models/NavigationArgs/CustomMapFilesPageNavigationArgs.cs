/*
 * Carries the custom map flash command to the custom map files page, fixed at construction.
 */
using DortaVan.Flasher.Commands;

namespace DortaVan.Models.NavigationArgs
{
    public class CustomMapFilesPageNavigationArgs
    {
        public ICustomMapFlashCommand FlasherCommand { get; }

        public CustomMapFilesPageNavigationArgs(ICustomMapFlashCommand flasherCommand)
        {
            FlasherCommand = flasherCommand;
        }
    }
}
