/*
 * Resizes image data read from a stream to a width and height, returning bytes.
 */
using System.IO;

namespace DortaVan.Services
{
    public interface IMediaService
    {
        byte[] ResizeImage(Stream imageData, float width, float height);
    }
}
