namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class SmsAuthenticationResponse
    {
        public SmsAuthenticationStatus Status { get; set; }
    }
}
