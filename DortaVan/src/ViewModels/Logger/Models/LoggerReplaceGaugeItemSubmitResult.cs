using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;

namespace DortaVan.ViewModels.Logger.Models
{
    /// <summary>The gauge replaced (Old) and the one shown in its place (New).</summary>
    public class LoggerReplaceGaugeItemSubmitResult
    {
        public LoggerReplaceGaugeItemSubmitResult(GaugeUserInterfaceConfig old, GaugeUserInterfaceConfig @new)
        {
            Old = old;
            New = @new;
        }

        public GaugeUserInterfaceConfig Old { get; }
        public GaugeUserInterfaceConfig New { get; }
    }
}
