/*
 * Holds a gauge log shape and a visibility flag, both settable.
 */
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;

namespace DortaVan.ViewModels.Logger
{
    public interface IShapeHolderViewModel
    {
        GaugeLogShape Shape { get; set; }

        bool Visible { get; set; }
    }
}
