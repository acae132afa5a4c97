namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// Only Success signs the new customer in at once.
    /// </summary>
    public enum UserRegistrationType
    {
        Success,
        AdminApprovalRequired,
        EmailVerificationRequired
    }
}
