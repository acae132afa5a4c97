using System.Threading.Tasks;
using DortaVan.CustomCode.Models;

namespace DortaVan.CustomCode.Storage.Static
{
    public interface ICustomCodeMapBuilder
    {
        ICustomCodeMapBuilder Initialize();
        ICustomCodeMapBuilder WithContent(byte[] content);
        ICustomCodeMapBuilder WithModuleInfo(CustomCodeContext moduleInfo);
        ICustomCodeMapBuilder WithDevelopmentSwitches(CustomCodeDevelopmentSwitches developmentSwitches);
        Task<CustomCodeMapBuilderResult> BuildAsync();
    }
}
