/*
 * Stage kinds with fixed values; Stage2_5 is 8, the highest, rather than lying between Stage2 and
 * Stage3.
 */
namespace DortaVan.Flasher.Services.Models
{
    public enum StageType
    {
        None = 0,
        Stock = 1,
        Activated = 2,
        Custom = 3,
        Stage1 = 4,
        Stage2 = 5,
        Stage3 = 6,
        CustomStock = 7,
        Stage2_5 = 8
    }
}
