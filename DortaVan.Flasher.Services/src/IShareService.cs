/*
 * Shares files: one path with a title, or one or several file descriptors belonging to a car.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services
{
    public interface IShareService
    {
        Task Share(string title, string filePath);
        Task Share(Car car, FileDescriptor[] files);
        Task Share(Car car, FileDescriptor file);
    }
}
