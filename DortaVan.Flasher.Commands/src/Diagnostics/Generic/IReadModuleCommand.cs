/*
 * Declares a flasher command that returns its module read result.
 */
using DortaVan.Flasher.Commands.Models;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic
{
    public interface IReadModuleCommand : IFlasherCommand
    {
        ReadModuleCommandResult GetResult();
    }
}
