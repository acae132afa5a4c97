namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class RegisterCustomerRequest
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Phone { get; set; }

        public UserCredentials Credentials { get; set; }
    }
}
