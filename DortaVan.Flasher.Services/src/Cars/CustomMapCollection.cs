/*
 * Holds custom maps as a read-only indexed list, filled once from a caller's collection or from
 * backend DTOs through the factory.
 */
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Cars {
    public class CustomMapCollection : IReadOnlyList<CustomMap> {
        private List<CustomMap> _items;

        public CustomMapCollection(ICollection<CustomMap> items) {
            // ToList builds a new list, so later changes to the caller's collection do not alter
            // this one.
            _items = items.ToList();
        }

        #region Overrides
        public CustomMap this[int index] => _items[index];

        public int Count => _items.Count;

        public IEnumerator<CustomMap> GetEnumerator() {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return _items.GetEnumerator();
        }

        public override string ToString() {
            // Joins each map's string form with "#", and an empty collection gives "".
            return string.Join("#", _items?.Select(i => $"{i}") ?? Enumerable.Empty<string>());
        }
        #endregion

        #region Mappings
        public static CustomMapCollection FromDto(List<CustomMapDto> dto) {
            // Each DTO is mapped in order, and a null list gives an empty collection.
            return new CustomMapCollection(dto?.Select(c => CustomMap.FromDto(c)).ToList() ?? new List<CustomMap>());
        }
        #endregion
    }
}
