/*
 * Stores four injected services, set once by the constructor and kept in read-only fields so they
 * cannot be replaced after construction.
 */
using DortaVan.CustomCode.Options.DTC;
using DortaVan.CustomCode.Configuration;
using DortaVan.CustomCode.Services;

namespace DortaVan.CustomCode.Options
{
    public partial class CustomCodeOptionsApplier: ICustomCodeOptionsApplier
    {
        private readonly IReferenceFileVersionExtractor _mapDescriptorExtractor;
        private readonly ICustomCodeOptionAddressResolver _addressResolver;
        private readonly ICustomCodeOptionValueResolver _valueResolver;
        private readonly IDtcCodeRemover _dtcRemover;

        /// <summary>
        /// Arguments are not checked for null here, so a null service is stored as given.
        /// </summary>
        public CustomCodeOptionsApplier(
            IReferenceFileVersionExtractor mapDescriptorExtractor,
            ICustomCodeOptionAddressResolver addressResolver,
            ICustomCodeOptionValueResolver valueResolver,
            IDtcCodeRemover dtcRemover
            )
        {
            // Each parameter maps one-to-one onto the field of the same interface type.
            _mapDescriptorExtractor = mapDescriptorExtractor;
            _addressResolver = addressResolver;
            _valueResolver = valueResolver;
            _dtcRemover = dtcRemover;
        }
    }
}
