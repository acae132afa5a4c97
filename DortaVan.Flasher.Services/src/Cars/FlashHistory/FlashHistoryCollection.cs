/*
 * Keeps one car's flash history as an in-memory list and answers the queries the sync and flashing
 * logic need. Items with an empty Id count as pending upload. The sync flow takes them from
 * GetItemsToSync and stamps them with ApplySyncIds before sending, then clears them with
 * RevertSyncIds if the upload fails. Reads go through IReadOnlyList, and AddHistoryItem is the
 * only way to grow the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Cars.FlashHistory
{
    public class FlashHistoryCollection : IReadOnlyList<FlashHistoryItem>
    {
        private List<FlashHistoryItem> _list;

        public FlashHistoryCollection(ICollection<FlashHistoryItem> items)
        {
            // ToList copies the input, so later additions never touch the caller's collection; a
            // null input gives an empty history.
            _list = items?.ToList() ?? new List<FlashHistoryItem>();
        }

        public void AddHistoryItem(FlashHistoryItem flashHistoryItem)
        {
            _list.Add(flashHistoryItem);
        }

        public IReadOnlyList<FlashHistoryItem> GetItemsToSync()
        {
            return _list.Where(f => string.IsNullOrEmpty(f.Id)).ToList();
        }

        public void ApplySyncIds(IReadOnlyList<FlashHistoryItem> items)
        {
            // These are the same objects held in _list, so the new Ids show up in the collection
            // too.
            foreach (var item in items)
                item.Id = Guid.NewGuid().ToString();
        }

        public void RevertSyncIds(IReadOnlyList<FlashHistoryItem> items)
        {
            foreach (var item in items)
                item.Id = null;
        }

        public IReadOnlyList<string> GetFlashHistoryIdsToRetrieve(List<string> flashHistoryIds)
        {
            var savedIds = _list.Select(l => l.Id).ToList();
            // Returns the requested Ids not yet present locally; for example, requesting A and B
            // with A already saved gives B. A null request gives an empty list.
            return flashHistoryIds?.Where(fhi => !savedIds.Contains(fhi)).ToList() ?? new List<string>();
        }

        public bool HasOlderFlashItems(Changeset changeset)
        {
            // Takes the most recently finished successful item that has a changeset and the same
            // stage. The result is true only if that item has the same VersionName and a lower
            // ChangesetId, for example a stored 5 against an incoming 7.
            var lastChangeSet = _list
                .Where(x => x.Success && x.ChangesetId != null)
                .OrderByDescending(x => x.FinishedAtUtc).FirstOrDefault(x => x.StageType == changeset.Type);
            return lastChangeSet != null && lastChangeSet.VersionName == changeset.VersionName && lastChangeSet.ChangesetId < changeset.Id;
        }

        public FlashHistoryItem GetLastSuccededItem()
        {
            // Null when no item succeeded.
            return _list
                .Where(x => x.Success)
                .OrderByDescending(x => x.FinishedAtUtc).FirstOrDefault();
        }

        public FlashHistoryItem this[int index] => _list[index];

        public int Count => _list.Count;

        public IEnumerator<FlashHistoryItem> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public static FlashHistoryCollection Empty()
        {
            return new FlashHistoryCollection(new List<FlashHistoryItem>());
        }
    }
}
