/*
 * Immutable holder of the version, build and runtime strings that the logger context record
 * combines into its name.
 */
namespace DortaVan.Ecu.Logger.Configuration.Dev;

public class LoggerEnvironmentContext
{
    public string Version { get; }
    public string Build { get; }
    public string Runtime { get; }

    public LoggerEnvironmentContext(string version, string build, string runtime)
    {
        Version = version;
        Build = build;
        Runtime = runtime;
    }
}
