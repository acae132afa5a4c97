/*
 * Contract for asynchronously playing the sound in the alerts area.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger.Alerts {
    public interface ISoundPlayer {
        Task PlayAsync();
    }
}
