using DortaVan.CustomCode.Models;

namespace DortaVan.CustomCode.Storage.Static
{
    public interface IDifVarianteApplier
    {
        void Apply(byte[] data, string ecuArchitecture, EcuSection section, string tag);
    }
}
