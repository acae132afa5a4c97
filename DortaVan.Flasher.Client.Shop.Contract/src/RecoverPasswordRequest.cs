namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class RecoverPasswordRequest
    {
        public string Email { get; set; }
    }
}
