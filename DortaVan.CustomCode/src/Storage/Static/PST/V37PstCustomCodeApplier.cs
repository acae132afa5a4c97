/*
 * Declares a partial class that inherits the helper base and implements the applier interface.
 */
namespace DortaVan.CustomCode.Storage.Static.PST;

public partial class V37PstCustomCodeApplier : 
    PstCustomCodeApplierHelper,
    IPstCustomCodeApplier
{
    /// <summary>
    /// Implicitly calls the base class's parameterless constructor and adds no setup of its own.
    /// </summary>
    public V37PstCustomCodeApplier()
    {
    }
}
