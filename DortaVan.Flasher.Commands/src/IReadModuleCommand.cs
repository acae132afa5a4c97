/*
 * Module reading command whose GetResult hides the base method and returns
 * ReadModuleCommandResult.
 */
using DortaVan.Flasher.Commands.Models;

namespace DortaVan.Flasher.Commands
{
    public interface IReadModuleCommand : IFlasherCommand
    {
        new ReadModuleCommandResult GetResult();
    }
}
