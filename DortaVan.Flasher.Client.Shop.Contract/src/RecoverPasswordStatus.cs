namespace DortaVan.Flasher.Client.Shop.Contract
{
    public enum RecoverPasswordStatus
    {
        Ok,
        EmailNotFound
    }
}
