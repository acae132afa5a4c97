/*
 * Command result that adds the connected Car to the base result.
 */
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Commands.Models
{
    public class ReadModuleCommandResult : CommandResult
    {
        public Car ConnectedCar { get; set; }        
    }
}
