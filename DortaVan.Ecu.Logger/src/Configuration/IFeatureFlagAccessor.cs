/*
 * Exposes one read-only boolean flag that callers cannot change here.
 */
namespace DortaVan.Ecu.Logger.Configuration
{
    public interface IFeatureFlagAccessor
    {
        bool IncludeLoggerDefinitionsWithDeveloperMode { get; }
    }
}
