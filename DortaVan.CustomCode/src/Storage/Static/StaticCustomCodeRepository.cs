using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Storage.Static.PST;

namespace DortaVan.CustomCode.Storage.Static
{
    /// <summary>
    /// Offers the built-in releases made for the map's PST.
    /// </summary>
    public class StaticCustomCodeRepository : ICustomCodeRepository
    {
        private readonly IEnumerable<IPstCustomCodeApplier> _appliers;

        public StaticCustomCodeRepository(IEnumerable<IPstCustomCodeApplier> appliers)
        {
            _appliers = appliers;
        }

        public Task<IReadOnlyList<ICustomCode>> GetAsync(ReferenceFileVersion descriptor)
        {
            IReadOnlyList<ICustomCode> result = _appliers
                .Where(x => x.MapDescriptor?.Pst?.ToString() == descriptor.Pst?.ToString())
                .ToList();

            return Task.FromResult(result);
        }
    }
}
