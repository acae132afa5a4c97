/*
 * Builds the list of custom code releases available for a map descriptor. It asks the content
 * repository for the available versions, then fetches each version's content and wraps it in a
 * ChangesetCustomCode. Every wrapper shares this repository's injected applier and resolvers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.CustomCode.Configuration;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Storage.Static;

namespace DortaVan.CustomCode.Storage.Changesets
{
    public class ChangesetsCustomCodeRepository : ICustomCodeRepository
    {
        private readonly ICustomCodeChangesetContentRepository _repository;
        private readonly IDifVarianteApplier _difVarianteApplier;
        private readonly ICustomCodeOptionValueResolver _valueResolver;
        private readonly ICustomCodeOptionAddressResolver _addressResolver;

        public ChangesetsCustomCodeRepository(ICustomCodeChangesetContentRepository repository,
            IDifVarianteApplier difVarianteApplier,
            ICustomCodeOptionValueResolver valueResolver,
            ICustomCodeOptionAddressResolver addressResolver)
        {
            _repository = repository;
            _difVarianteApplier = difVarianteApplier;
            _valueResolver = valueResolver;
            _addressResolver = addressResolver;
        }

        public async Task<IReadOnlyList<ICustomCode>> GetAsync(ReferenceFileVersion descriptor)
        {
            var availableVersions = await _repository.GetAvailableAsync(descriptor);

            var result = new List<ICustomCode>();
            
            // Versions are fetched one at a time and returned in the order the content repository
            // lists them. An empty list gives an empty result, and any failing fetch fails the
            // whole call.
            foreach (var version in availableVersions)
            {
                var content = await _repository.GetAsync(version, descriptor);
                var customCode = new ChangesetCustomCode(content, descriptor, _difVarianteApplier, _valueResolver, _addressResolver);
                result.Add(customCode);
            }

            return result;
        }
    }
}
