namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class RequestContextDto
    {
        public UserCredentials Credentials { get; set; }

        public string CustomerId { get; set; }
    }
}
