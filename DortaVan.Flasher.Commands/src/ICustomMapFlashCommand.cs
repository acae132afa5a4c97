/*
 * Continuous flasher command that also carries the map file to flash and a target custom code
 * version.
 */
using DortaVan.Flasher.Services.Cars.Files;

namespace DortaVan.Flasher.Commands
{
    public interface ICustomMapFlashCommand : IContinousFlasherCommand
    {
        public FileDescriptor FileDescriptor { get; set; }
        public string TargetCustomCodeVersion { get; set; }
    }
}
