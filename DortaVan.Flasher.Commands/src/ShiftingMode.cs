/*
 * Manual shifting plus Default and Unknown entries; Manual has value 0.
 */
namespace DortaVan.Flasher.Commands
{
    public enum ShiftingMode
    {
        Manual,
        Default,
        Unknown,
    }
}
