/*
 * Stores the logger preference configuration as a typed value inside one attribute of the current
 * user, using a fixed key, and reads it back through the user service.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Services.User;

namespace DortaVan.Flasher.Services.LoggerPreferences
{
    public class LoggerPreferenceService : ILoggerPreferenceService
    {
        private const string ConfigurationUserAttributeKey = "LoggerPreferenceConfiguration";

        private readonly IUserService _userService;

        public LoggerPreferenceService(IUserService userService)
        {
            _userService = userService;
        }
        
        public async Task<LoggerPreferenceConfiguration> GetConfiguration()
        {
            return await GetConfigurationFromUserAttr();
        }

        /// <summary>
        /// A null config returns early and leaves the stored attribute unchanged. Otherwise the
        /// current attribute is fetched, its value is replaced with the whole config, and the
        /// attribute is saved back, so the configuration is always written as a unit.
        /// </summary>
        public async Task ApplyConfiguration(LoggerPreferenceConfiguration config)
        {
            if (config == null)
            {
                return;
            }

            var userAttr = await _userService.GetCurrentUserAttribute(ConfigurationUserAttributeKey);
            userAttr.SetTypedValue(config);
            
            await _userService.SetCurrentUserAttribute(userAttr);
        }

        private async Task<LoggerPreferenceConfiguration> GetConfigurationFromUserAttr()
        {
            return (await _userService.GetCurrentUserAttribute(ConfigurationUserAttributeKey)).GetTypedValue<LoggerPreferenceConfiguration>();
        }
    }
}
