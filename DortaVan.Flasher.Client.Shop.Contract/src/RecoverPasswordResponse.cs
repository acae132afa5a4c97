namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class RecoverPasswordResponse
    {
        public RecoverPasswordStatus Status { get; set; }
    }
}
