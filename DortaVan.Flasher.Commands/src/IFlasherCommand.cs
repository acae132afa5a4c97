/*
 * Base command contract: run with ExecuteAsync and report a CommandResult through GetResult.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Commands.Models;

namespace DortaVan.Flasher.Commands
{
    public interface IFlasherCommand
    {
        Task ExecuteAsync();

        CommandResult GetResult();
    }
}
