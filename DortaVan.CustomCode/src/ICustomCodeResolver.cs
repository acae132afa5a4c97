using System.Threading.Tasks;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Storage;
using DortaVan.CustomCode.Storage.Changesets;

namespace DortaVan.CustomCode
{
    public interface ICustomCodeResolver
    {
        Task<ICustomCode> ResolveNewestOrSelectedAsync(CustomCodeId version, ReferenceFileVersion mapVersion);
        Task<CustomCodeOverview[]> ResolveAvailableAsync(ReferenceFileVersion mapVersion);
        Task<CustomCodeOverview> ResolveNewestAsync(ReferenceFileVersion mapVersion);
    }
}
