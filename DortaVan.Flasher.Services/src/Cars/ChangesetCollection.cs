/*
 * Holds changesets as a read-only indexed list, with lookups by id and by stage type and a factory
 * that maps backend DTOs. The constructor and the DTO factory both fill a private list that no
 * member of the class changes afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Cars {
    public class ChangesetCollection : IReadOnlyList<Changeset> {
        private List<Changeset> _items;

        public ChangesetCollection(ICollection<Changeset> items) {
            // ToList builds a new list, so later adds or removes on the caller's collection do not
            // show here, though the changeset objects are shared.
            _items = items.ToList();
        }

        public Changeset GetChangeset(int changesetId) {
            // Returns the first changeset with this id, or the type's default value when none
            // matches.
            return _items.FirstOrDefault(c => c.Id == changesetId);
        }

        public IReadOnlyList<Changeset> GetChangesetsByType(StageType stage) {
            // Builds a new list on every call, which is empty when no changeset has that stage.
            return _items.Where(c => c.Type == stage).ToList();
        }

        public bool HasChangesets(StageType stage) {
            return _items.Any(c => c.Type == stage);
        }

        #region Overrides
        public Changeset this[int index] => _items[index];

        public int Count => _items.Count;

        public IEnumerator<Changeset> GetEnumerator() {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return _items.GetEnumerator();
        }

        public override string ToString() {
            // Joins each item's string form with "#", so three items give "a#b#c" and an empty
            // collection gives "".
            return string.Join("#", _items?.Select(i => $"{i}") ?? Enumerable.Empty<string>());
        }
        #endregion

        #region Mappings
        public static ChangesetCollection FromDto(List<ChangesetDto> dto) {
            // A null DTO list gives an empty collection instead of throwing.
            return new ChangesetCollection(dto?.Select(c => Changeset.FromDto(c)).ToList() ?? new List<Changeset>());
        }
        #endregion
    }
}
