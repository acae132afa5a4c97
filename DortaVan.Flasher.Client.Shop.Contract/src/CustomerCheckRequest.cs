namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class CustomerCheckRequest
    {
        public UserCredentials Credentials { get; set; }
    }
}
