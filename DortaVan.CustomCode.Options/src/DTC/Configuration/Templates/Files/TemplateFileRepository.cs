using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Options.DTC.Models;
using Newtonsoft.Json;

namespace DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files
{
    /// <summary>
    /// The file is a JSON array of DtcCodeLocator objects, read from the first provider that can
    /// read.
    /// </summary>
    public class TemplateFileRepository : ITemplateFileRepository
    {
        private readonly IEnumerable<ITemplateFileProvider> _providers;
        private IReadOnlyList<DtcCodeLocator> _locators;

        public TemplateFileRepository(IEnumerable<ITemplateFileProvider> providers)
        {
            _providers = providers;
        }

        public async Task<IReadOnlyList<DtcCodeLocator>> GetLocatorsAsync()
        {
            if (_locators != null)
            {
                return _locators;
            }

            var provider = _providers.FirstOrDefault(x => x.CanRead());
            using var stream = provider != null ? await provider.GetAsync() : null;

            if (stream == null)
            {
                throw new CustomCodeException(CustomCodeException.ErrorCodes.CouldNotReadTemplateFileProvider, "DTC list");
            }

            using var reader = new StreamReader(stream);
            _locators = JsonConvert.DeserializeObject<List<DtcCodeLocator>>(await reader.ReadToEndAsync()) ?? new List<DtcCodeLocator>();
            return _locators;
        }
    }
}
