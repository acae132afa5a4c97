/*
 * Asynchronously picks a FileDescriptor for a given Car; the rule for choosing it lies in
 * implementations.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Services
{
    public interface ICarMapPicker
    {
        Task<FileDescriptor> Pick(Car car);
    }
}
