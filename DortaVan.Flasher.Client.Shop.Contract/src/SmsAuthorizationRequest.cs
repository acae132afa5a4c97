namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class SmsAuthorizationRequest
    {
        public string PhoneNumber { get; set; }

        public string VerificationCode { get; set; }
    }
}
