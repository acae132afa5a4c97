/*
 * Product kinds; the numbering differs from MgMapType, so stage values don't match.
 */
namespace DortaVan.Flasher.Client.Backend
{
    public enum MgProductTypeDto
    {
        FLASHER = 0,
        LOGGER = 1,
        STAGE1 = 2,
        STAGE2 = 3,
        STAGE2_5 = 4,
        STAGE3 = 5,
        OTS_BUNDLE = 6,
        ULTIMATE = 7,
    }
}
