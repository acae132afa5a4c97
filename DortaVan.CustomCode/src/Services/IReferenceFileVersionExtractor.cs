using DortaVan.CustomCode.Models;

namespace DortaVan.CustomCode.Services
{
    public interface IReferenceFileVersionExtractor
    {
        ReferenceFileVersion Extract(byte[] content, string processorType);
    }
}
