namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class CustomerAttribute
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
