using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Configuration
{
    public interface ICustomCodeOptionValueResolver
    {
        /// <summary>
        /// The first value of each characteristic in the option template.
        /// </summary>
        Task<IReadOnlyList<CustomCodeOptionInitialDefinitionValue>> GetAllFirstValuesForInitialApplyAsync();

        /// <summary>
        /// A copy of the named value of an option's characteristic.
        /// </summary>
        Task<byte[]> GetAsync(string customOptionName, string a2lCharacteristic, string valueName);
    }
}
