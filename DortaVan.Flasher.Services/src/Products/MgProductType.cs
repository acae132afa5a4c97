/*
 * Product kinds; here STAGE2_5 sits between STAGE2 and STAGE3, unlike in StageType.
 */
namespace DortaVan.Flasher.Services.Products
{
    public enum MgProductType
    {
        FLASHER,
        LOGGER,
        STAGE1,
        STAGE2,
        STAGE2_5,
        STAGE3,
        OTS_BUNDLE,        
        ULTIMATE
    }
}
