namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// Each refusal has a "CheckCredentials_" + name text in AppResources.
    /// </summary>
    public enum CustomerLoginResults
    {
        Successful,
        CustomerNotExist,
        WrongPassword,
        NotActive,
        NotRegistered,
        Deleted,
        LockedOut,
        EmailRequired,
        NoEmailFoundForAppleSignInUserAccount
    }
}
