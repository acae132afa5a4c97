using System.Threading.Tasks;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Storage.Changesets;

namespace DortaVan.CustomCode.Storage
{
    /// <summary>
    /// One custom code release that can be applied to a stock map.
    /// </summary>
    public interface ICustomCode
    {
        CustomCodeId Version { get; }
        ReferenceFileVersion MapDescriptor { get; }
        string ReleaseNotes { get; }
        string ReleasedAtUtc { get; }
        Task<CustomCodeMapBuilderResult> ApplyAsync(byte[] map, CustomCodeContext context, CustomCodeDevelopmentSwitches switches);
    }
}
