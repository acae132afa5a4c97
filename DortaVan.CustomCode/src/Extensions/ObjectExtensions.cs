/*
 * Gives any object a Log method that writes an Info entry through one shared NLog logger, prefixed
 * with the caller's runtime type name.
 */
using NLog;

namespace DortaVan.CustomCode.Extensions;

public static class ObjectExtensions
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    public static void Log(this object obj, string message, params object[] args)
    {
        Logger.Info($"{obj.GetType().Name}: {message}", args);
    }
}
