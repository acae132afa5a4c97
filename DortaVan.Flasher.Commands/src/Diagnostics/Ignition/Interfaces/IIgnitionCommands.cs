namespace DortaVan.Flasher.Commands.Diagnostics.Ignition.Interfaces
{
    public interface IIgnitionOnCommand : IFlasherCommand { }
    public interface IIgnitionOffCommand : IFlasherCommand { }
}
