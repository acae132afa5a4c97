namespace DortaVan.CustomCode.Configuration.Templates.Storage
{
    /// <summary>
    /// Address of a characteristic in maps of one A2L; a blank CustomCodeVersion matches any
    /// version.
    /// </summary>
    public class CustomCodeOptionDefinitionLocator
    {
        public string A2L { get; set; }
        public string A2lCharacteristic { get; set; }
        public string CustomCodeVersion { get; set; }
        public uint EcuParamAddress { get; set; }
    }
}
