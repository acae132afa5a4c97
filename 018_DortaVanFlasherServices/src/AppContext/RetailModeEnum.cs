namespace DortaVan.Flasher.Services.AppContext
{
    /// <summary>
    /// Values are explicit. 0 is the default mode, so RetailMode reads as DortaVan until it is set.
    /// </summary>
    public enum RetailModeEnum
    {
        DortaVan = 0,
        China = 1,
    }
}
