namespace DortaVan.Flasher.Services.AppContext
{
    /// <summary>
    /// Values are explicit. 0 is the default mode, so RetailMode reads as DortaVan until it is set.
    /// DortaVan: e-mail sign-in, shop redeem confirmed online, shop pages; China: SMS sign-in, no
    /// feedback, dealer or product pages.
    /// </summary>
    public enum RetailModeEnum
    {
        DortaVan = 0,
        China = 1,
    }
}
