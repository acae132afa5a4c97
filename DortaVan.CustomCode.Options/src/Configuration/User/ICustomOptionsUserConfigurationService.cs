/*
 * A contract for loading and saving one custom options configuration per VIN, with
 * GetOrDefaultAsync supplying a new configuration when none is stored.
 */
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Options.Configuration.User
{
    public interface ICustomOptionsUserConfigurationService
    {
        Task<CustomOptionsUserConfiguration> GetAsync(string vin);
        Task<CustomOptionsUserConfiguration> GetOrDefaultAsync(string vin);
        Task SetAsync(string vin, CustomOptionsUserConfiguration config);
    }
}
