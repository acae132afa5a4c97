/*
 * Lists driving mode values. The burble options have one enable flag for each of the first six.
 */
namespace DortaVan.CustomCode.Options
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
