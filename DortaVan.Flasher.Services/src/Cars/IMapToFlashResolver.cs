/*
 * Resolves the map to flash from any number of string options.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars
{
    public interface IMapToFlashResolver
    {
        Task<string> Resolve(params string[] options);
    }
}
