using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.CustomCode.Models;

namespace DortaVan.CustomCode.Storage
{
    public interface ICustomCodeRepository
    {
        Task<IReadOnlyList<ICustomCode>> GetAsync(ReferenceFileVersion descriptor);
    }
}
