using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Configuration.Templates.Files;

namespace DortaVan.CustomCode.Configuration
{
    /// <summary>
    /// Serves option values from the option template's Values sheet.
    /// </summary>
    public class CustomCodeOptionValueResolver : ICustomCodeOptionValueResolver
    {
        private readonly ITemplateFileRepository _templateFileRepository;

        public CustomCodeOptionValueResolver(ITemplateFileRepository templateFileRepository)
        {
            _templateFileRepository = templateFileRepository;
        }

        public async Task<IReadOnlyList<CustomCodeOptionInitialDefinitionValue>> GetAllFirstValuesForInitialApplyAsync()
        {
            var values = await _templateFileRepository.GetValuesAsync();

            return values.GroupBy(x => x.A2lCharacteristic)
                .Select(x => (CustomCodeOptionInitialDefinitionValue)x.First())
                .ToList();
        }

        public async Task<byte[]> GetAsync(string customOptionName, string a2lCharacteristic, string valueName)
        {
            var values = await _templateFileRepository.GetValuesAsync();
            var value = values.FirstOrDefault(x => x.CustomOptionName == customOptionName && x.A2lCharacteristic == a2lCharacteristic && x.ValueName == valueName)
                ?? throw new CustomCodeException(CustomCodeException.ErrorCodes.CannotApplyOptionsMissingMapEntry, $"{customOptionName}/{a2lCharacteristic}/{valueName}");

            return value.Value.ToArray();
        }
    }
}
