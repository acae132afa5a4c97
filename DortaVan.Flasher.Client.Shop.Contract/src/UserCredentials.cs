namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// Sign-in data sent with every shop call: e-mail and Base64 password, or an external auth id and type.
    /// </summary>
    public class UserCredentials
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public string ExternalAuthId { get; set; }

        public string ExternalAuthType { get; set; }
    }
}
