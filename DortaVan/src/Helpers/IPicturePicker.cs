/*
 * Contract for picking an image asynchronously and returning its content as a stream.
 */
using System.Threading.Tasks;

namespace DortaVan.Helpers
{
    public interface IPicturePicker
    {
        Task<System.IO.Stream> GetImageStreamAsync();
    }
}
