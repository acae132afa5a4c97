using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DortaVan.Files;

namespace DortaVan.Flasher.Services.Cars.Files
{
    /// <summary>The descriptors stored for one fingerprint.</summary>
    public class FileDescriptorCollection : IReadOnlyList<FileDescriptor>
    {
        private readonly List<FileDescriptor> _items;

        public FileDescriptorCollection(IEnumerable<FileDescriptor> items)
        {
            _items = items.ToList();
        }

        /// <summary>Writes the file into the car's maps folder and replaces a descriptor with the same id and type.</summary>
        public void Insert(string vin, FileDescriptor descriptor, byte[] data, ICarDirectoryPathFactory directoryPathFactory)
        {
            File.WriteAllBytes(Path.Combine(directoryPathFactory.GetCarMapsPath(vin), descriptor.Filename), data);
            descriptor.Vin = vin;
            Delete(descriptor.Id, descriptor.Type);
            _items.Add(descriptor);
        }

        public void Delete(int id, FileType type)
        {
            _items.RemoveAll(x => x.Id == id && x.Type == type);
        }

        public FileDescriptor this[int index] => _items[index];
        public int Count => _items.Count;
        public IEnumerator<FileDescriptor> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

        public override string ToString() => string.Join("#", _items.Select(i => $"{i}"));
    }
}
