/*
 * Keeps the flash history of each car, keyed by fingerprint. It reads the history, finds the last
 * successful flash, checks whether a changeset is newer, appends items, and syncs by item IDs.
 */
using DortaVan.Flasher.Services.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars.FlashHistory
{
    public interface IFlashHistoryService
    {
        Task<FlashHistoryItem> GetLastSucceddedFlashHistoryItem(string fingerprint);

        Task<bool> IsNewerChangeset(string fingerprint, Changeset changeset);

        Task<FlashHistoryCollection> GetFlashHistory(string fingerprint);

        Task Sync(string fingerprint, List<string> flashHistoryIds);
        Task AppendFlashHistoryItem(string fingerprint, FlashHistoryItem flashHistoryItem);
    }
}
