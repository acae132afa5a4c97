namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// Each value has a "SMS_Login_AuthStatus_" + name text in AppResources.
    /// </summary>
    public enum SmsAuthenticationStatus
    {
        Unknown,
        VerificationSent,
        VerificationPending,
        InvalidPhoneNumber,
        ValidationFailed
    }
}
