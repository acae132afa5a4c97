/*
 * Numbers the kinds of car file; StockMap, StockMapFile and Custom are aliases sharing the values
 * of STOCK and USER_CUSTOM.
 */
namespace DortaVan.Flasher.Services.Cars.Files
{
    public enum FileType
    {
        STOCK = 0,
        CHANGESET = 1,
        USER_CUSTOM = 2,
        APP_FILE = 3,
        CUSTOM_CODE_CHANGESET = 4,
        // Spellings of newer callers.
        StockMap = STOCK,
        StockMapFile = STOCK,
        Custom = USER_CUSTOM,
    }
}
