namespace DortaVan.Flasher.Commands
{
    public interface IClearDtcCommand : IFlasherCommand { }
    public interface IResetEcuCommand : IFlasherCommand { }
    public interface IResetFemCommand : IFlasherCommand { }
    public interface ISaveEepromCommand : IFlasherCommand { }
    public interface IAutoExhaustFlapCommand : IFlasherCommand { }
    public interface IOpenExhaustFlapCommand : IFlasherCommand { }
    public interface ICloseExhaustFlapCommand : IFlasherCommand { }

    public interface IRestoreCodingCommand : IContinousFlasherCommand { }
    public interface IReadPartialEcuCommand : IContinousFlasherCommand { }
    public interface IReadEcuCalibrationCommand : IContinousFlasherCommand { }
    /// <summary>Flashes the stock map back and restores the coding backup (relocks the ECU).</summary>
    public interface IRestoreBackupCommand : IContinousFlasherCommand { }
    public interface IActivateCarFlashCommand : IContinousFlasherCommand { }
    public interface IStageFirstFlashCommand : IContinousFlasherCommand { }
    public interface IStageSecondFlashCommand : IContinousFlasherCommand { }
    public interface IStageSecondPointFiveFlashCommand : IContinousFlasherCommand { }
    public interface IStockFlashCommand : IContinousFlasherCommand { }
}
