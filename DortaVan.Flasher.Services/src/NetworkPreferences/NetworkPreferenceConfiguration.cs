/*
 * Holds the settings that NetworkPreferenceService stores as a user attribute and hands to the
 * platform network service.
 */
namespace DortaVan.Flasher.Services.NetworkPreferences
{
    public class NetworkPreferenceConfiguration
    {
        public string InternetSSID { get; set; }
        public EnetConnectionPreferenceType EnetPreference { get; set; }
        public InternetConnectionPreferenceType InternetPreference { get; set; }
        public bool Enabled { get; set; }
    }
}
