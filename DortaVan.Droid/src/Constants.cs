namespace DortaVan.Droid
{
    public static class Constants
    {
        /// <summary>The part of the SSID by which the ENET Wi-Fi adapter is known.</summary>
        public const string EnetSsid = "ENET";
    }
}
