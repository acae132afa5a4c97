/*
 * Exposes a read-only LoggerEnvironmentContext; this contract has no setter for it.
 */
namespace DortaVan.Ecu.Logger.Configuration.Dev
{
    public interface ILoggerEnvironmentContextAccessor
    {
        LoggerEnvironmentContext Context { get; }
    }
}
