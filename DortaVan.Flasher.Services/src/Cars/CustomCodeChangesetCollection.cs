/*
 * Read-only list of custom code changesets, built from its own copy of the given items. FromDto
 * converts each backend DTO and treats a null list as empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Services.Cars
{
    public class CustomCodeChangesetCollection : IReadOnlyList<CustomCodeChangeset>
    {
        private readonly List<CustomCodeChangeset> _items;

        public CustomCodeChangesetCollection(ICollection<CustomCodeChangeset> items)
        {
            // Copies the input, so later changes to the caller's collection do not show here;
            // items must not be null.
            _items = items.ToList();
        }

        public CustomCodeChangeset this[int index] => _items[index];
        public int Count => _items.Count;
        public IEnumerator<CustomCodeChangeset> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();


        public override string ToString()
        {
            // Example: two changesets print as "#A#B", where A and B are their ToString texts; an
            // empty collection prints "#".
            return $"#{string.Join("#", _items?.Select(i => $"{i}") ?? Enumerable.Empty<string>())}";
        }
        
        public static CustomCodeChangesetCollection FromDto(List<CustomCodeChangesetDto> dto)
        {
            return new CustomCodeChangesetCollection(
                dto?.Select(c => CustomCodeChangeset.FromDto(c)).ToList() ?? new List<CustomCodeChangeset>());
        }
    }
}
