/*
 * Passes preselected DTC codes to the removal list page. The list is stored as given and may be
 * null.
 */
using System.Collections.Generic;

namespace DortaVan.Models.NavigationArgs
{
    public class DtcRemovalListPageNavigationArgs
    {
        public IReadOnlyList<string> RemovalList { get; }

        public DtcRemovalListPageNavigationArgs(IReadOnlyList<string> removalList)
        {
            RemovalList = removalList;
        }
    }
}
