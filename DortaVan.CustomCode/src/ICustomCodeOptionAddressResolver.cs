using System.Threading.Tasks;

namespace DortaVan.CustomCode
{
    public interface ICustomCodeOptionAddressResolver
    {
        Task<uint?> TryResolveAsync(string a2l, string customCodeVersion, string a2lCharacteristic);
    }
}
