/*
 * Car region; China is the only named one, and Other is the default value zero.
 */
namespace DortaVan.Flasher.Services.Models
{
    public enum CarRegion
    {
        Other,
        China
    }
}
