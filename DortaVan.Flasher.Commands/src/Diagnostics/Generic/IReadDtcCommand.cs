/*
 * Declares a flasher command that returns its diagnostic trouble code results.
 */
using DortaVan.Flasher.Commands.Models;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic
{
    public interface IReadDtcCommand : IFlasherCommand
    {
        ReadDtcCommandResult GetResult();
    }
}
