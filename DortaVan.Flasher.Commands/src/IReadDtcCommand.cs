/*
 * DTC reading command whose GetResult hides the base method and returns ReadDtcCommandResult.
 */
using DortaVan.Flasher.Commands.Models;

namespace DortaVan.Flasher.Commands
{
    public interface IReadDtcCommand : IFlasherCommand
    {
        new ReadDtcCommandResult GetResult();
    }
}
