/*
 * Map variants a car can hold; the numbers differ from MgProductTypeDto, so never cast between
 * them.
 */
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public enum MgMapType
    {
        STOCK = 0,
        STAGE1 = 1,
        STAGE2 = 2,
        STAGE3 = 3,
        STAGE1_E30 = 4,
        STAGE2_E30 = 5,
        STAGE3_E30 = 6,
        CUSTOM_STOCK = 7,
        STAGE2_5 = 8
    }
}
