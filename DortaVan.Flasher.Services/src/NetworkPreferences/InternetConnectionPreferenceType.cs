/*
 * Selects the link used for internet access: WiFi or cellular.
 */
namespace DortaVan.Flasher.Services.NetworkPreferences
{
    public enum InternetConnectionPreferenceType
    {
        WiFi,
        Cellular,
    }
}
