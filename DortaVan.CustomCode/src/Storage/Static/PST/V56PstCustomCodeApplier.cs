/*
 * Declares one part of a partial class that extends a helper base and implements an interface.
 */
namespace DortaVan.CustomCode.Storage.Static.PST
{
    public partial class V56PstCustomCodeApplier : PstCustomCodeApplierHelper, IPstCustomCodeApplier
    {
        /// <summary>
        /// The constructor adds no setup beyond the base constructor.
        /// </summary>
        public V56PstCustomCodeApplier() { }
    }
}
