namespace DortaVan.CustomCode.Configuration.Templates.Storage
{
    /// <summary>
    /// One named value an option can write to a characteristic.
    /// </summary>
    public class CustomCodeOptionDefinitionValue : CustomCodeOptionInitialDefinitionValue
    {
        public string CustomOptionName { get; set; }
        public string ValueName { get; set; }
    }
}
