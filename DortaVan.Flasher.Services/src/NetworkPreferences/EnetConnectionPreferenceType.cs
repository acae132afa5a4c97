/*
 * Selects the link used for ENET communication: WiFi or Ethernet.
 */
namespace DortaVan.Flasher.Services.NetworkPreferences
{
    public enum EnetConnectionPreferenceType
    {
        WiFi,
        Ethernet,
    }
}
