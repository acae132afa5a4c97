/*
 * Six driving modes in Eco, Comfort and Sport pairs, plus Default and Unknown entries.
 */
namespace DortaVan.Flasher.Commands
{
    public enum DrivingMode
    {
        Eco,
        EcoPlus,
        Comfort,
        ComfortPlus,
        Sport,
        SportPlus,
        Default,
        Unknown,
    }
}
