/*
 * Supplies the logger with one environment context, built once from the app's version string,
 * build string and runtime platform name.
 */
using DortaVan.Ecu.Logger.Configuration.Dev;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DortaVan.Flasher.Services.CarLogger
{
    public class AppLoggerEnvironmentContextAccessor : ILoggerEnvironmentContextAccessor
    {
        public LoggerEnvironmentContext Context => _context;

        /// <summary>
        /// Static readonly, so the context is created once when the type is first used and every
        /// accessor instance returns that same object.
        /// </summary>
        private static readonly LoggerEnvironmentContext _context = new LoggerEnvironmentContext(AppInfo.VersionString, AppInfo.BuildString,
            Device.RuntimePlatform);
    }
}
