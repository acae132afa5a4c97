/*
 * Product types for flash allowance; the values follow declaration order, so OtsStage2_5 and
 * Ultimate come after CustomMap.
 */
namespace DortaVan.Flasher.Services.Models
{
    public enum FlashAllowanceProductType
    {
        Flasher,
        OtsStage1,
        OtsStage2,
        OtsStage3,
        OtsBundle,
        Logger,
        Stock,
        CustomMap,
        OtsStage2_5,
        Ultimate
    }
}
