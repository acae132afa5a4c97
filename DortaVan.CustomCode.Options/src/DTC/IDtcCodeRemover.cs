using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Options.DTC
{
    public interface IDtcCodeRemover
    {
        /// <summary>
        /// Stops the given codes being stored by a map of the given A2L; returns how many map
        /// entries were changed.
        /// </summary>
        Task<int> RemoveAsync(byte[] data, string a2l, IEnumerable<string> codes);
    }
}
