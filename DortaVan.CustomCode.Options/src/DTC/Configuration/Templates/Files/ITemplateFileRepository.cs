using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.CustomCode.Options.DTC.Models;

namespace DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files
{
    /// <summary>
    /// Reads the DTC list ("DTC Code Address List.json") once and serves it from memory.
    /// </summary>
    public interface ITemplateFileRepository
    {
        Task<IReadOnlyList<DtcCodeLocator>> GetLocatorsAsync();
    }
}
