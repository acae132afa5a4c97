namespace DortaVan.CustomCode.Storage.Static.PST
{
    /// <summary>
    /// A custom code release built into the app that patches the PST itself.
    /// </summary>
    public interface IPstCustomCodeApplier : ICustomCode
    {
    }
}
