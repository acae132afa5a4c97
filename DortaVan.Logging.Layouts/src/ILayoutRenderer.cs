using NLog;

namespace DortaVan.Logging
{
    /// <summary>
    /// A value the log layouts can show as ${Name}; ILoggingInitializer registers every one with NLog.
    /// </summary>
    public interface ILayoutRenderer
    {
        string Name { get; }

        object Create(LogEventInfo info);
    }
}
