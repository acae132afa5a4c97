/*
 * Result of the DTC removal list page. It copies the given codes and turns null into an empty
 * list, so RemovalList is never null.
 */
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Models
{
    public class DtcRemovalListPageResult
    {
        public IReadOnlyList<string> RemovalList { get; }

        public DtcRemovalListPageResult(IReadOnlyList<string> removalList)
        {
            RemovalList = removalList?.ToList() ?? new List<string>();
        }
    }
}
