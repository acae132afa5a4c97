namespace DortaVan.CustomCode.Configuration
{
    /// <summary>
    /// A value written to a map when custom code is applied; Value is in PPC byte order.
    /// </summary>
    public class CustomCodeOptionInitialDefinitionValue
    {
        public string A2lCharacteristic { get; set; }
        public byte[] Value { get; set; }
        public uint BitSize { get; set; }
        public bool Signed { get; set; }
    }
}
