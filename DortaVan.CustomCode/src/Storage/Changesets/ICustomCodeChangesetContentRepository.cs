using System.Threading.Tasks;
using DortaVan.CustomCode.Models;

namespace DortaVan.CustomCode.Storage.Changesets
{
    public interface ICustomCodeChangesetContentRepository
    {
        Task<CustomCodeId[]> GetAvailableAsync(ReferenceFileVersion descriptor);
        Task<CustomCodeChangesetContent> GetAsync(CustomCodeId key, ReferenceFileVersion descriptor);
    }
}
