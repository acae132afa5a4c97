/*
 * Contract for finding engine metadata from two variant byte arrays and an id.
 */
using System.Threading.Tasks;
using DortaVan.Ecu.Engine.Configuration;

namespace DortaVan.Ecu.Engine
{
    public interface IEngineMetadataResolver
    {
        Task<EngineMetadata> ResolveAsync(byte[] hwapDifVariante, byte[] swfkDifVariante, string swflId);
    }
}
