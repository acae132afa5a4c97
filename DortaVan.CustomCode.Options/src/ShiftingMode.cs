/*
 * Lists shifting mode values: Manual, plus Default and Unknown.
 */
namespace DortaVan.CustomCode.Options
{
    public enum ShiftingMode
    {
        Manual,
        Default,
        Unknown,
    }
}
