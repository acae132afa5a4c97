namespace DortaVan.Flasher.Commands.Diagnostics.Wastegate.Interfaces
{
    public interface IOpenWastegateCommand : IFlasherCommand { }
    public interface ICloseWastegateCommand : IFlasherCommand { }
    public interface IAutoWastegateCommand : IFlasherCommand { }
    public interface ITestWastegateCommand : IFlasherCommand { }
}
