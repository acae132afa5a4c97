using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Purchase source; the values are implicit, so reordering members changes them.
    /// </summary>
    public enum PurchaseOrigin
    {
        Google,
        Apple,
        Shop
    }
}
